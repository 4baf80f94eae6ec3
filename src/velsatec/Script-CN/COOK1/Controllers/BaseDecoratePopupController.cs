/*
 * Runs a decorating popup in which the user draws lines, picks a base colour and a pattern, and
 * drops draggable stickers onto a decorated item. Awake finds the child UI by fixed paths and
 * wires every tool button: each first-bar button moves one icon panel into a scrolling bottom bar,
 * and the last one asks to clear everything. Only while the pencil panel sits in that bar does
 * Update pass the held pointer to the painter, and sticker colliders are off during that time.
 * OnStart applies the default pen, base and pattern indices silently. Closing sends an "On…Done"
 * message to the game view controller when messageKey is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// Decorate popup controller.
/// </summary>
public class BaseDecoratePopupController : BasePopUp
{
    [HideInInspector]
    public BaseDecorateItem baseDecorateItem;
    [HideInInspector]
    public RectTransform secondContent;
    [HideInInspector]
    public RectTransform pencilIcons;
    [HideInInspector]
    public RectTransform patternIcons;
    [HideInInspector]
    public RectTransform colorIcons;
    [HideInInspector]
    public RectTransform stickerIcons;
    [HideInInspector]
    public RectTransform handTip;

    /// <summary>
    /// Filled in Awake as pencil, colour, pattern, sticker, which differs from the field order
    /// above; first-bar button i opens secondIcons[i], so the buttons must be laid out in this same
    /// order.
    /// </summary>
    List<RectTransform> secondIcons = new List<RectTransform>();

    /// <summary>
    /// The default index of the pen color.
    /// </summary>
    public int defaultPenColorIndex;
    /// <summary>
    /// The default index of the bg color.
    /// </summary>
    public int defaultBgColorIndex = 14;
    /// <summary>
    /// The default index of the pattern.
    /// </summary>
    public int defaultPatternIndex = -1;

    /// <summary>
    /// 使用颜色路径替换颜色图片
    /// </summary>
    [Space]
    [Header("使用颜色路径替换颜色图片")]
    public string baseColorPath;
    
    /// <summary>
    /// Used only when baseColorPath is empty and the item has no colorSlot; the index then selects
    /// an entry of _hsvs.
    /// </summary>
    [Header("使用材质更改颜色")]
    public Material colorMat;

    /// <summary>
    /// 使用Pattern路径替换
    /// </summary>
    [Space]
    [Header("使用Pattern路径替换")]
    public string patternPath;

    /// <summary>
    /// sticker图片路径
    /// </summary>
    [Space]
    [Header("Sticker图片路径")]
    public string stickerPath;

    /// <summary>
    /// 颜色列表 范围：R= 0 ~ 255      G = 0 ~ 255      B = 0 ~ 255
    /// </summary>
    readonly Color32[] penColors = new Color32[]{    //rgb 色值  
        new Color32(73, 197, 49, 255),          //green
        new Color32(9, 255, 243, 255),          //blue
        new Color32(74, 74, 74,255),            //black
        new Color32(225, 225, 225, 255),        //white
        new Color32(133, 82, 66, 255),          //brown
        new Color32(121, 67, 134,255),          //purple
        new Color32(48, 57, 153, 255),          //dark blue
        new Color32(246, 222, 0, 255),          //Yellow
        new Color32(246, 139, 0, 255),          //Orange
        new Color32(246, 53, 0, 255),           //Red
        new Color32(255, 83, 185, 255),         //Red
        new Color32(244, 83, 255, 255),         //Purple
        new Color32(164, 83, 255, 255),         //Purple blue
        new Color32(83, 96, 255, 255),          //Blue
        new Color32(83, 181, 255, 255),         //Blue
    };

    /// <summary>
    /// The hsv list.
    /// </summary>
    readonly HSV[] _hsvs = new HSV[]{ 
        new HSV(0, 0, 1), 
        new HSV(125, 0.38f, 1),
        new HSV(0, 0, 0.34f),
        new HSV(173, 2.16f, 0.63f),
        new HSV(329, 1.08f, 1),
        new HSV(254, 2f, 1),
        new HSV(196, 1f, 1),
        new HSV(217, 0.69f, 1),
        new HSV(176, 1f, 1),
        new HSV(152, 1f, 1),
        new HSV(118, 1f, 1),
        new HSV(88, 1f, 1),
        new HSV(47, 1f, 1),
        new HSV(6, 1f, 1),
        new HSV(0, 1f, 1),
    };

    /// <summary>
    /// Plain holder whose three numbers ChangeBgColor sends unchanged to the material's _Hue,
    /// _Saturation and _Value floats.
    /// </summary>
    public class HSV
    {
        public float h;

        public float s;

        public float v;

        public HSV(float _h, float _s, float _v)
        {
            h = _h;
            s = _s;
            v = _v;
        }
    }

    /// <summary>
    /// Message invoked when decorate done
    /// </summary>
    [Header("Message Key: [On(xxx)Done]")]
    public string messageKey = string.Empty;

    void Awake()
    {
        handTip = container.Find("Content/HandUITip").GetComponent<RectTransform>();

        UITouchScale closeBtn = container.Find("Content/CloseBtn").GetComponent<UITouchScale>();
        // Clearing the event first leaves Close as its only handler, whatever was attached to the
        // button before.
        closeBtn.onTouchClick.RemoveAllListeners();
        closeBtn.onTouchClick.AddListener(Close);

        baseDecorateItem = transform.GetComponentInChildren<BaseDecorateItem>();

        secondContent = container.Find("Content/BottomUI/ScrollBar/Viewport/Content").GetComponent<RectTransform>();
        pencilIcons = container.Find("Content/SecondIcons/PencilIcons").GetComponent<RectTransform>();
        patternIcons = container.Find("Content/SecondIcons/PatternIcons").GetComponent<RectTransform>();
        colorIcons = container.Find("Content/SecondIcons/ColorIcons").GetComponent<RectTransform>();
        stickerIcons = container.Find("Content/SecondIcons/StickerIcons").GetComponent<RectTransform>();

        secondIcons.Add(pencilIcons);
        secondIcons.Add(colorIcons);
        secondIcons.Add(patternIcons);
        secondIcons.Add(stickerIcons);

        ToolIconButton[] buttons = container.Find("Content/BottomUI/FirstBar").GetComponentsInChildren<ToolIconButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            // Copies i into a per-iteration local, because a lambda that captured the loop
            // variable would see its final value, buttons.Length, on every click.
            int index = i;
            ToolIconButton tib = buttons[i];
            tib.onClickEvent.RemoveAllListeners();
            tib.onClickEvent.AddListener(() =>
            {
                // The last FirstBar button clears everything; the others map by position, so with
                // five buttons indices 0–3 open the four panels and index 4 calls ClearAll.
                if (index == buttons.Length - 1)
                {
                    ClearAll();
                }
                else
                {
                    ShowSecondBar(secondIcons[index]);
                }
            });
        }

        ToolIconButton[] pencilButtons = pencilIcons.GetComponentsInChildren<ToolIconButton>();
        for (int i = 0; i < pencilButtons.Length; i++)
        {
            // Declared inside the loop so each handler keeps its own button; the handler turns the
            // button's sibling position into the colour index.
            ToolIconButton btn = pencilButtons[i];
            btn.onClickEvent.RemoveAllListeners();
            btn.onClickEvent.AddListener(() => { ChangePenColor(btn.gameObject); });
        }

        ToolIconButton[] colorButtons = colorIcons.GetComponentsInChildren<ToolIconButton>();
        for (int i = 0; i < colorButtons.Length; i++)
        {
            ToolIconButton btn = colorButtons[i];
            btn.onClickEvent.RemoveAllListeners();
            btn.onClickEvent.AddListener(() => { ChangeBgColor(btn.gameObject); });
        }

        ToolIconButton[] patternButtons = patternIcons.GetComponentsInChildren<ToolIconButton>();
        for (int i = 0; i < patternButtons.Length; i++)
        {
            ToolIconButton btn = patternButtons[i];
            btn.onClickEvent.RemoveAllListeners();
            btn.onClickEvent.AddListener(() => { ChangePattern(btn.gameObject); });
        }

        ToolIconButton[] stickerButtons = stickerIcons.GetComponentsInChildren<ToolIconButton>();
        for (int i = 0; i < stickerButtons.Length; i++)
        {
            ToolIconButton btn = stickerButtons[i];
            btn.onClickEvent.RemoveAllListeners();
            btn.onClickEvent.AddListener(() => { AddSticker(btn.gameObject); });
        }

        // All four panels start hidden, and ShowSecondBar activates them one at a time.
        pencilIcons.gameObject.SetActive(false);
        patternIcons.gameObject.SetActive(false);
        colorIcons.gameObject.SetActive(false);
        stickerIcons.gameObject.SetActive(false);
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(pencilIcons);
        UnlockToolIcons(patternIcons);
        UnlockToolIcons(colorIcons);
        UnlockToolIcons(stickerIcons);
    }

    protected override IEnumerator Start()
    {
        // Assigned before base.Start runs, so the inherited start coroutine already has the view
        // controller.
        checkViewLoaded = GamePageManager.gamePageInstance.baseGameViewController;
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Defaults are applied without sound in the order background, pen, pattern; the pattern
        // default of -1 means no pattern.
        ChangeBgColor(defaultBgColorIndex, false);
        ChangePenColor(defaultPenColorIndex, false);
        ChangePattern(defaultPatternIndex, false);
    }

    protected override void OnShow()
    {
        base.OnShow();

        // Each time the popup is shown it opens the pencil panel first, which is the state in
        // which Update allows drawing.
        ShowSecondBar(pencilIcons);
    }

    /// <summary>
    /// Puts one panel into the scroll content, replacing whatever panel was there, slides it in,
    /// and switches sticker interaction and the hand hint according to whether the panel is the
    /// pencil bar.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        ClearSecondBarContent();

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The panel starts 30% of its own width to the right and slides to x = 0; for a width of
        // 1000 it starts at x = 300 and eases in over 1 s after 0.1 s.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        // Makes the scroll content as wide as the panel, so the scroll range fits the panel being
        // shown.
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        // Kills any slide still running from an earlier show, so that two tweens never drive the
        // same position.
        bar.DOKill();

        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);

        if (bar == pencilIcons)
        {
            // With the pencil bar shown, every sticker collider, inactive ones included, is
            // switched off; any other bar switches them back on.
            foreach (var item in baseDecorateItem.stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = false;
            }

            if (handTip)
            {
                handTip.gameObject.SetActive(true);
                // The hint moves 50 units up and right, restarting four times (about 3.4 s), and
                // is then destroyed; once destroyed, the handTip checks fail and the hint never
                // returns.
                handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 50), 0.85f).SetLoops(4).OnComplete(() =>
                {
                    Destroy(handTip.gameObject);
                });
            }
        }
        else
        {
            foreach (var item in baseDecorateItem.stickerContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = true;
            }

            if (handTip)
            {
                Destroy(handTip.gameObject);
            }
        }
    }

    /// <summary>
    /// Only child 0 is removed: it is parented back under this popup, parked off-screen at (2000,
    /// 2000) and hidden, so the next ShowSecondBar can move it back into place.
    /// </summary>
    void ClearSecondBarContent()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform rt = secondContent.GetChild(0) as RectTransform;
            rt.SetParent(transform);
            rt.anchoredPosition = new Vector2(2000, 2000);
            rt.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Drawing runs only while no purchase popup is open and the pencil panel is the panel
        // currently in the bar.
        if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == pencilIcons)
        {
            if (Input.GetMouseButton(0))
            {
                // The pointer is converted to a world point and tested against colliders on the UI
                // layer; a point over none of them ends the current stroke, so strokes continue
                // only over such colliders.
                Collider2D[] myColliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), 1 << LayerMask.NameToLayer("UI"));

                if (myColliders == null || myColliders.Length == 0)
                {
                    baseDecorateItem.mainPaint.EndDraw(); // 停止绘画
                    return;
                }

                baseDecorateItem.mainPaint.Drawing(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                baseDecorateItem.mainPaint.EndDraw(); // 停止绘画
            }
        }
    }

    public void ChangePenColor(GameObject go)
    {
        // The button's sibling position is the colour index, so the pencil buttons must follow
        // penColors order and must not outnumber its 15 entries; for example the third button
        // gives index 2, (74, 74, 74).
        int index = DisplayGameObjects.GetIndexInParent(go);
        ChangePenColor(index);
    }

    void ChangePenColor(int index, bool sound = true)
    {
        // Picking a colour also puts the painter back into line-drawing mode.
        baseDecorateItem.mainPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
        baseDecorateItem.mainPaint.penColor = penColors[index];

        if (sound)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
        }
    }

    public void ChangeBgColor(GameObject go)
    {
        int index = DisplayGameObjects.GetIndexInParent(go);
        ChangeBgColor(index);
    }

    /// <summary>
    /// Of the three ways to apply a colour, only the first available one is used: a StreamingAssets
    /// image, the item's colour slot, or the material's HSV. With baseColorPath "Colors/c" and
    /// index 3, the file is "Colors/c3.png". The sound plays even when none of the three applies.
    /// </summary>
    void ChangeBgColor(int index, bool sound = true)
    {
        if (!string.IsNullOrEmpty(baseColorPath))
        {
            string path = baseColorPath + index + ".png";
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, spr => {
                baseDecorateItem.baseDisplay.sprite = spr;
            }));
        }
        else if (baseDecorateItem.colorSlot != null)
        {
            baseDecorateItem.colorSlot.displayIndex = index;
        }
        else if (colorMat != null)
        {
            HSV hsv = _hsvs[index];
            colorMat.SetFloat("_Hue", hsv.h);
            colorMat.SetFloat("_Saturation", hsv.s);
            colorMat.SetFloat("_Value", hsv.v);
        }

        if (sound)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
        }
    }

    /// <summary>
    /// With a pattern path, files are numbered from 1, so index 0 loads patternPath + "1.png". An
    /// index of -1 clears the pattern and returns early, which skips the sound.
    /// </summary>
    void ChangePattern(int index, bool sound = true)
    {
        if (!string.IsNullOrEmpty(patternPath))
        {
            if (index == -1)
            {
                baseDecorateItem.pattern.sprite = null;
                return;
            }

            string path = patternPath + (index + 1).ToString() + ".png";
            StartCoroutine(LoadSpriteAndReplace(path, baseDecorateItem.pattern));
        }
        else if (baseDecorateItem.patternSlot != null)
        {
            if (index == -1)
            {
                baseDecorateItem.patternSlot.displayIndex = -1;
                return;
            }
            baseDecorateItem.patternSlot.displayIndex = index;
        }

        if (sound)
        {
            GamePageManager.gamePageInstance.PlayRandomSound();
        }
    }

    public void ChangePattern(GameObject go)
    {
        int index = DisplayGameObjects.GetIndexInParent(go);
        ChangePattern(index);
    }

    public void AddSticker(GameObject go)
    {
        // At 20 or more children in the sticker container, an error sound plays and no sticker is
        // added.
        if (baseDecorateItem.stickerContainer.childCount >= 20)
        {
            AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0.2f);
        }
        else
        {
            GamePageManager.gamePageInstance.PlayRandomSound();

            int index = DisplayGameObjects.GetIndexInParent(go);

            float scale = 0.8f;

            Image icon = go.transform.Find("Icon").GetComponent<Image>();

            GameObject g = new GameObject(icon.sprite.name);
            g.transform.parent = baseDecorateItem.stickerContainer;
            g.transform.localPosition = new Vector3(0, 1f, -0.2f);
            // The sticker starts at zero scale and grows to 0.8 over 0.3 s.
            g.transform.localScale = Vector3.one * scale * 0;
            g.transform.DOScale(Vector3.one * scale, 0.3f).SetEase(Ease.OutBack);

            SpriteRenderer sr = g.AddComponent<SpriteRenderer>();
            if (!string.IsNullOrEmpty(stickerPath))
            {
                // Sticker files are numbered from 0, unlike pattern files, and the sprite arrives
                // only after loading, so until then the renderer shows nothing.
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, stickerPath + index.ToString() + ".png", spr => {
                    // a sticker may be thrown away before its sprite is loaded; its collider takes the sprite's size
                    if (sr)
                    {
                        sr.sprite = spr;
                        sr.GetComponent<BoxCollider2D>().size = spr.rect.size / spr.pixelsPerUnit;
                    }
                }));
            }
            else
            {
                sr.sprite = icon.sprite;
            }

            sr.sortingLayerName = "UI";
            sr.sortingOrder = 0;

            // When the sprite came from the icon, the new collider takes its size from the sprite
            // it already has; a sprite loaded from a file resizes the collider in the load
            // callback instead.
            BoxCollider2D sc = g.AddComponent<BoxCollider2D>();
            sc.isTrigger = true;

            SpriteDrag drager = g.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);

            // After a drag the scale goes back to 0.8, undoing the wobble added during the drag.
            drager.OnEndDragAction += obj =>
            {
                obj.transform.localScale = Vector3.one * scale;

                Collider2D[] myColliders = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));

                // A sticker dropped where no UI-layer collider lies is discarded.
                if (myColliders == null || myColliders.Length == 0)
                {
                    Transform temp = obj.transform;
                    Destroy(obj);
                    temp.DOScale(Vector3.zero, scale).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                    });
                }
            };

            // Captured by the drag handler, this value persists between drag frames of this
            // sticker; it starts at zero, so the first frame compares against the screen origin.
            Vector3 mousePrePos = Vector3.zero;
            drager.OnDragAction += obj =>
            {
                // Flip only
                float mousedx = Input.mousePosition.x - mousePrePos.x;
                // Horizontal pointer movement above 0.01 sets the facing: moving left flips X and
                // moving right unflips; smaller moves keep the current flip.
                if (Mathf.Abs(mousedx) > 0.01f)
                {
                    if (mousedx < 0)
                    {
                        drager.spriteRender.flipX = true;
                    }
                    else
                    {
                        drager.spriteRender.flipX = false;
                    }
                }
                mousePrePos = Input.mousePosition;

                // Animation
                Collider2D[] myColliders = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));

                if (myColliders == null || myColliders.Length == 0)
                {
                    // While the sticker is off every UI-layer collider, it wobbles by
                    // sin(frameCount) × 0.1 each frame and turns grey to warn that a drop here
                    // discards it; back over a collider, its scale and colour reset.
                    float s = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale += new Vector3(s, s, 1);
                    sr.color = Color.gray;
                }
                else
                {
                    obj.transform.localScale = Vector3.one * scale;
                    sr.color = Color.white;
                }
            };
        }
    }

    public void ClearAll()
    {
        ConfirmPopUpController confirm = ConfirmPopUpController.CreateAlert();
        // Enlarges this alert's text by 5 before it is shown.
        confirm.txtInfo.fontSize += 5;

        confirm.Show("Delete it?", (obj) => {
            if (obj)
            {
                // Once confirmed, the defaults are reapplied silently, the paint canvas is cleared
                // and all stickers are removed.
                ChangeBgColor(defaultBgColorIndex, false);
                ChangePenColor(defaultPenColorIndex, false);
                ChangePattern(defaultPatternIndex, false);
                baseDecorateItem.mainPaint.ClearCanvas();

                // Destroying children while enumerating them works because Unity defers the
                // destruction to the end of the frame.
                foreach (Transform item in baseDecorateItem.stickerContainer)
                {
                    Destroy(item.gameObject);
                }
            }
        });
    }

    private float[] RGBConvertToHSV(Color32 rgb)
    {
          float B, G, R;
          R = rgb.r;
          G = rgb.g;
          B = rgb.b;

          float[] hsv = new float[3];  //[0]色相  [1]饱和度   [2]亮度
          float max = Math.Max(R, Math.Max(G, B));
          float min = Math.Min(R, Math.Min(G, B));
          if (R == max)
          {
              hsv[0] = ((G - B)) / (max - min);//色相
          }
          if (G == max)
          {
              hsv[0] = 2 + ((B - R)) / (max - min); //色相
          }
          if (B == max)
          {
              hsv[0] = 4 + ((R - G)) / (max - min); //色相
          }
          hsv[0] = hsv[0] * 60.0f; //色相
          if (hsv[0] < 0)
          {
              hsv[0] = hsv[0] + 360;
          }
          hsv[1] = max; //色调
          hsv[2] = (max - min) / max; //饱和度
          return hsv;
    }

    /// <summary>
    /// Scales each channel to 0–1 and returns hue in degrees with saturation and value in 0–1. For
    /// example, (246, 139, 0) has blue as its minimum, so H = 60 × (1 − 0.42 / 0.965) ≈ 33.9, S = 1
    /// and V ≈ 0.965.
    /// </summary>
    private float[] rgb2hsv(Color32 color)
    {
        int r = color.r;
        int g = color.g;
        int b = color.b;

        float var_R, var_G, var_B;
        float H = 0;
        float S = 0;
        float V = 0;
        var hsv = new float[3];

        var_R = (r / 255f);
        var_G = (g / 255f);
        var_B = (b / 255f);

        float var_Min = Math.Min(var_R, Math.Min(var_G, var_B));
        float var_Max = Math.Max(var_R, Math.Max(var_G, var_B));

        // A grey input has no defined hue, so hue and saturation are set to 0 and the brightness
        // is returned as the value.
        if (var_Min == var_Max)
        {
            V = var_Min;
            hsv[0] = hsv[1] = 0.0f;
            hsv[2] = V;
            return hsv;
        }
        else
        {
            float var_Delta = var_R == var_Min ? var_G - var_B : var_B == var_Min ? var_R - var_G : var_B - var_R;
            // The offset 3, 1 or 5 depends on which channel is smallest, and subtracting the
            // scaled delta places the hue within that 120° sector.
            float H1 = var_R == var_Min ? 3 : var_B == var_Min ? 1 : 5;

            H = 60f * (H1 - ((var_Delta) / (var_Max - var_Min)));
            S = (var_Max - var_Min) / var_Max;
            V = var_Max;

            hsv[0] = H;
            hsv[1] = S;
            hsv[2] = V;
        }
        return hsv;
    }

    protected override void OnClose()
    {
        base.OnClose();

        if (!string.IsNullOrEmpty(messageKey))
        {
            // The method name is built from the key, so "Cake" invokes OnCakeDone on the view
            // controller with this popup as the argument.
            GamePageManager.gamePageInstance.baseGameViewController.SendMessage("On" + messageKey + "Done", this);
        }
    }
}
