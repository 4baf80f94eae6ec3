/*
 * Runs the in-game tool interface. Awake finds buttons, two bar pairs (left ones slide on X,
 * bottom ones on Y) and two hand hint graphics by hierarchy path. Each bar pair has a first bar
 * holding tools and a second bar that shows one icon group at a time: the group is moved from a
 * hidden storage parent into the second bar's scroll content and sent back on the next show.
 * Clicks on group icons, and hiding a second bar, are passed by SendMessage to the game view
 * controller and to each object in secondIconMessageReciever, using method names built from group
 * names. Start registers the first bars' tools with the view controller and wires their hover and
 * click messages. BlockLayer is shown while bars move and removed when the deciding tween
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.Events;

public class BaseGameUIController : MonoBehaviour {

    /// <summary>
    /// The HideInInspector references are filled in Awake and SetupBottomBar by name or path
    /// lookup. btnHome, btnStore, btnMoregame, handTip and handClickTip must exist, because
    /// GetComponent is called on their lookup result without a check.
    /// </summary>
    [HideInInspector]
    public RectTransform btnHome;

    [HideInInspector]
    public RectTransform btnStore;

    [HideInInspector]
    public RectTransform btnMoregame;

    [HideInInspector]
    public RectTransform btnShare;

    /// <summary>
    /// Awake scales it to zero, so it stays invisible until ShowNextStepBtn scales it back to one.
    /// </summary>
    [HideInInspector]
    public RectTransform btnNext;

    [HideInInspector]
    public RectTransform firstBar;

    [HideInInspector]
    public RectTransform secondBar;

    /// <summary>
    /// Scroll content inside secondBar that holds the icon group currently on show; HideSecondBar
    /// treats an empty content as nothing to hide.
    /// </summary>
    [HideInInspector]
    public RectTransform m_SecondContent;

    [HideInInspector]
    public RectTransform handTip;

    [HideInInspector]
    public RectTransform handClickTip;

    /// <summary>
    /// Awake appends the groups found under Left_Anchor/SecondIcons to what the list already holds.
    /// Each group's GameObject name must end in a five-character suffix, which is cut off to build
    /// message names.
    /// </summary>
    [Header("【自动查找Left_Anchor/SecondIcons】")]
    public List<VerticalLayoutGroup> SecondIcons = new List<VerticalLayoutGroup>();

    /// <summary>
    /// Each SetUpAllCollisionTriggerTools call overwrites this array, so after Start it holds the
    /// bottom bar's tools whenever bottomFirstBar exists.
    /// </summary>
    [Header("【自动查找Bottom_Anchor/BottomPlates】")]
    public BaseTool[] tools;

    //BottomUI
    [HideInInspector]
    public RectTransform bottomFirstBar;
    [HideInInspector]
    public RectTransform bottomSecondBar;
    [HideInInspector]
    public RectTransform m_BottomSecondContent;
    [Header("【自动查找Bottom_Anchor/SecondIcons】")]
    public List<HorizontalLayoutGroup> BottomSecondIcons = new List<HorizontalLayoutGroup>();

    /// <summary>
    /// Storage parent where left groups wait inactive; AddSecondIcons and ClearSecondBarContent
    /// reparent groups here.
    /// </summary>
    private Transform secondIconParent;
    private Transform secondIconParentBottom;

    /// <summary>
    /// Anchored X of a left bar when shown; barHidePosX is the off-screen X that both left bars
    /// slide to.
    /// </summary>
    private float firstBarStayPosX = 103;
    private float secondBarStayPosX = 103;
    private float barHidePosX = -130;

    /// <summary>
    /// Anchored Y targets for the bottom bars. The second bottom bar hides at 30, the same Y the
    /// first bottom bar rests at.
    /// </summary>
    private float firstBottomBarStayPosY = 30;
    private float secondBottomBarStayPosY = 180;
    private float firstBottomBarHidePosY = -280;
    private float secondBottomBarHidePosY = 30;

    /// <summary>
    /// Extra receivers that get the same change and confirm messages as the game view controller.
    /// </summary>
    public List<GameObject> secondIconMessageReciever = new List<GameObject>();

    [HideInInspector]
    public bool hideSecondBarAutoShowFirstBar = true;

    /// <summary>
    /// The running hand hint loop, kept so that it can be killed before a new one is built.
    /// </summary>
    Sequence m_HandTipQue;

    /// <summary>
    /// Virtual so subclasses can extend lookup; the left bars, content and storage are optional and
    /// stay null when their paths are absent.
    /// </summary>
    protected virtual void Awake() {

        //UI
        btnHome = GameObject.Find("HomeBtn").GetComponent<RectTransform>();
        btnStore = GameObject.Find("StoreBtn").GetComponent<RectTransform>();
        btnMoregame = GameObject.Find("MoreBtnInGame").GetComponent<RectTransform>();
        GameObject btnShareGO = GameObject.Find("ShareBtn");
        if (btnShareGO) {
            btnShare = btnShareGO.GetComponent<RectTransform>();
            // Share starts scaled to zero and only becomes visible through ShowShareBtn.
            btnShare.localScale = Vector3.zero;
        }
        GameObject btnNextGO = GameObject.Find("NextBtn");
        if (btnNextGO) {
            btnNext = btnNextGO.GetComponent<RectTransform>();
            btnNext.localScale = Vector3.zero;
        }
        handTip = transform.Find("HandUITip").GetComponent<RectTransform>();
        handClickTip = transform.Find("HandClickTip").GetComponent<RectTransform>();
        Transform firstBarGO = transform.Find("Left_Anchor/FirstBar");
        if (firstBarGO) {
            firstBar = firstBarGO.GetComponent<RectTransform>();
        }
        Transform secondBarGO = transform.Find("Left_Anchor/SecondBar");
        if (secondBarGO) {
            secondBar = secondBarGO.GetComponent<RectTransform>();
        }
        if (secondBar) {
            Transform content = secondBar.Find("ScrollBar/Viewport/Content");
            if (content) {
                m_SecondContent = content.GetComponent<RectTransform>();
            }
        }
        secondIconParent = transform.Find("Left_Anchor/SecondIcons");
        if (secondIconParent != null) {
            SecondIcons.AddRange(secondIconParent.GetComponentsInChildren<VerticalLayoutGroup>());
        }
        // Each group is deactivated and its buttons wired before any second bar can show it.
        if (SecondIcons.Count > 0) {
            foreach (var icon in SecondIcons) {
                SetupSecondIcon(icon);
            }
        }

        SetupBottomBar();

    }

    /// <summary>
    /// Mirrors the left setup. The bottom second bar starts inactive, and ShowBottomSecondBar reads
    /// that state to decide whether to slide it in.
    /// </summary>
    void SetupBottomBar() {
        Transform firstBarBottomGO = transform.Find("Bottom_Anchor/FirstBar");
        if (firstBarBottomGO) {
            bottomFirstBar = firstBarBottomGO.GetComponent<RectTransform>();
        }
        Transform secondBarBottomGO = transform.Find("Bottom_Anchor/SecondBar");
        if (secondBarBottomGO) {
            bottomSecondBar = secondBarBottomGO.GetComponent<RectTransform>();
            bottomSecondBar.gameObject.SetActive(false);
        }
        if (bottomSecondBar) {
            Transform content = bottomSecondBar.Find("ScrollBar/Viewport/Content");
            if (content) {
                m_BottomSecondContent = content.GetComponent<RectTransform>();
            }
        }
        secondIconParentBottom = transform.Find("Bottom_Anchor/SecondIcons");
        if (secondIconParentBottom != null) {
            BottomSecondIcons.AddRange(secondIconParentBottom.GetComponentsInChildren<HorizontalLayoutGroup>());
        }
        if (BottomSecondIcons.Count > 0) {
            foreach (var icon in BottomSecondIcons) {
                SetupBottomSecondIcon(icon);
            }
        }
    }

    /// <summary>
    /// Every child of the group must carry a ToolIconButton. Listeners are cleared first, so
    /// running setup again on the same group does not stack handlers.
    /// </summary>
    void SetupSecondIcon(VerticalLayoutGroup vg) {
        vg.gameObject.SetActive(false);
        foreach (Transform c in vg.transform) {
            ToolIconButton btn = c.GetComponent<ToolIconButton>();
            btn.onClickEvent.RemoveAllListeners();
            btn.onClickEvent.AddListener(() => {
                // For group "ColorIcons", Substring(0, 10 - 5) gives "Color" and the message is
                // "OnChangeColor", sent with the clicked button. The name is read at click time,
                // and DontRequireReceiver lets a missing handler pass silently.
                string sendFuncName = "OnChange" + vg.name.Substring(0, vg.name.Length - 5);
                GamePageManager.gamePageInstance.baseGameViewController.SendMessage(sendFuncName, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                foreach (var mr in secondIconMessageReciever) {
                    mr.SendMessage(sendFuncName, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            });
            btn.onClickEvent.AddListener(() => {
                GamePageManager.gamePageInstance.PlayRandomSound();
                // A click also plays a random sound and asks the left second bar's
                // SecondScrollView to run its close button animation.
                secondBar.GetComponent<SecondScrollView>().CloseBtnAnimation();
            });
        }
    }

    /// <summary>
    /// Registers a group built at runtime, with the side chosen by layout type. An object carrying
    /// both layout groups is added to both lists and ends up under the bottom storage, since the
    /// later SetParent wins.
    /// </summary>
    public void AddSecondIcons(RectTransform icons) {
        VerticalLayoutGroup vlg = icons.GetComponent<VerticalLayoutGroup>();
        if (vlg) {
            SecondIcons.Add(vlg);
            icons.SetParent(secondIconParent);
            SetupSecondIcon(vlg);
        }
        HorizontalLayoutGroup hlg = icons.GetComponent<HorizontalLayoutGroup>();
        if (hlg) {
            BottomSecondIcons.Add(hlg);
            icons.SetParent(secondIconParentBottom);
            SetupBottomSecondIcon(hlg);
        }
    }

    /// <summary>
    /// Left first bar tools register before bottom ones, and both go into the same view controller
    /// dictionary.
    /// </summary>
    void Start() {
        if (firstBar) {
            SetUpAllCollisionTriggerTools(firstBar);
        }
        if (bottomFirstBar) {
            SetUpAllCollisionTriggerTools(bottomFirstBar);
        }

    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so tool names must be unique across both bars.
    /// Tools without a CollisionTriggerTool are still registered (and added to checkTools when they
    /// have UIToolCompleteCheck) but get no messages.
    /// </summary>
    protected void SetUpAllCollisionTriggerTools(Transform p) {
        tools = p.GetComponentsInChildren<BaseTool>(true);
        string prefix = "Level" + GamePageManager.gamePageInstance.currentLevelIndex;
        int count = 0;
        foreach (var tool in tools) {
            GamePageManager.gamePageInstance.baseGameViewController.allToolsDic.Add(tool.name, tool);
            CollisionTriggerTool cTool = tool.GetComponent<CollisionTriggerTool>();
            // count is a running total of active tools. For tools A (active), B (inactive), C
            // (active), A and B get 1 and C gets 2.
            if (tool.gameObject.activeSelf) {
                count++;
            }
            string clickMethodName = string.Empty;
            string methodDeclare = string.Empty;
            UIToolCompleteCheck uTool = tool.GetComponent<UIToolCompleteCheck>();
            if (uTool) {
                GamePageManager.gamePageInstance.baseGameViewController.checkTools.Add(uTool);
                if (uTool.clickTool) {
                    // Four trailing characters are cut. Tool "BrushTool" at count 1 gives
                    // "OnTool1BrushClick". methodDeclare is only tested for emptiness, to know a
                    // click name was built.
                    clickMethodName = "OnTool" + count + tool.name.Substring(0, tool.name.Length - 4) + "Click";
                    methodDeclare = string.Format(
                        "public void {0}(CollisionTriggerTool tool) {{}}\n",
                        clickMethodName);
                }
            }
            if (cTool == null) continue;
            // Same naming with Hover, for example "OnTool1BrushHover". These SendMessage calls
            // require a receiver, so Unity logs an error if the view controller lacks the method.
            string hoverMethodName = "OnTool" + count + cTool.name.Substring(0, cTool.name.Length - 4) + "Hover";
            if (!string.IsNullOrEmpty(methodDeclare)) {
                uTool.OnClickToolClick.AddListener(() => {
                    GamePageManager.gamePageInstance.baseGameViewController.SendMessage(clickMethodName, cTool);
                });
            }
            cTool.onHoverCollisionsEvt.AddListener(() => {
                GamePageManager.gamePageInstance.baseGameViewController.SendMessage(hoverMethodName, cTool);
            });
            if (cTool.lockType == BaseTool.LockType.Video) {
                // Video-locked tools get ids like "Level3_tool_BrushTool" when currentLevelIndex
                // is 3.
                cTool.id = prefix + "_tool_" + cTool.name;
            }
        }
    }

    /// <summary>
    /// Unlocks every ToolIconButton in all registered groups, inactive ones included, since
    /// GetComponentsInChildren is called with true.
    /// </summary>
    public void UnlockToolsAndDecoras() {
        foreach (var icon in SecondIcons) {
            UnlockToolIcons(icon.GetComponent<RectTransform>());
        }
        foreach (var icon in BottomSecondIcons) {
            UnlockToolIcons(icon.GetComponent<RectTransform>());
        }
    }

    void UnlockToolIcons(Transform icons) {
        if (icons) {
            var tis = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var ti in tis) {
                ti.Unlock(false);
            }
        }
    }

    public void UnlockLevels() {

    }
    

    public void HideHandTip() {
        m_HandTipQue.Kill(false);
        DOTween.Kill(handTip.gameObject);
        handTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// One loop cycle fades in over 0.2 s, moves over `during`, fades out over 0.2 s and waits 0.2
    /// s. With during = 1 a cycle lasts 1.6 s, repeating until HideHandTip or the next ShowHandTip
    /// kills it.
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during) {
        m_HandTipQue.Kill(false);
        DOTween.Kill(handTip.gameObject);
        handTip.gameObject.SetActive(true);
        // Resets alpha to full in case a previous loop was killed mid-fade.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moving to last sibling draws the hint above its siblings.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public void HideHandClickTip() {
        handClickTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shown at a fixed world position without animation until HideHandClickTip is called.
    /// </summary>
    public void ShowHandClickTip(Vector3 pos) {
        handClickTip.SetAsLastSibling();
        handClickTip.transform.position = pos;
        handClickTip.gameObject.SetActive(true);
    }

    /// <summary>
    /// A coroutine, so callers must start it with StartCoroutine. Buttons drop to anchored Y -70,
    /// staggered 0.1 s (store, home, more), with share moving at the same time as store.
    /// </summary>
    public IEnumerator ShowUI(float delay = 0) {
        yield return new WaitForSeconds(delay);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        btnStore.DOAnchorPosY(-70, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-70, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-70, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        if (btnShare) {
            btnShare.DOAnchorPosY(-70, 0.2f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Reverses ShowUI: buttons rise to Y 70 in the opposite order.
    /// </summary>
    public IEnumerator HideUI(float delay = 0) {
        yield return new WaitForSeconds(delay);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        btnMoregame.DOAnchorPosY(70, 0.2f).SetEase(Ease.InBack);
        btnStore.DOAnchorPosY(70, 0.2f).SetEase(Ease.InBack).SetDelay(0.1f);
        btnHome.DOAnchorPosY(70, 0.2f).SetEase(Ease.InBack).SetDelay(0.2f);
        if (btnShare) {
            btnShare.DOAnchorPosY(70, 0.2f).SetEase(Ease.InBack);
        }
    }

    /// <summary>
    /// DOKill stops any show tween still running so the two slides do not fight. The bar is
    /// deactivated only after it reaches barHidePosX.
    /// </summary>
    public void HideFirstBar() {
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out");
        firstBar.DOAnchorPosX(barHidePosX, 0.4f).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The bar is activated before sliding so it is visible on the way in. The callback fires after
    /// the 0.9 s delay plus the 0.4 s slide, about 1.3 s.
    /// </summary>
    public void ShowFirstBar(Action callBack = null) {
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(firstBarStayPosX, 0.4f).SetDelay(0.9f).OnComplete(() => {
            if (callBack != null) callBack();
        });
    }

    /// <summary>
    /// Matches by GameObject name. If several groups match, each is shown in turn and each call
    /// clears the previous one.
    /// </summary>
    public void ShowSecondBar(string barName) {
        foreach (var item in SecondIcons) {
            if (item.name == barName) {
                AudioManager.Instance.PlaySoundEffect("Vo/12");
                ShowSecondBar(item.GetComponent<RectTransform>());
            }
        }
    }

    /// <summary>
    /// Indexes SecondIcons directly, so an index out of range throws.
    /// </summary>
    public void ShowSecondBar(int index) {
        ShowSecondBar(SecondIcons[index].GetComponent<RectTransform>());
    }

    /// <summary>
    /// Timeline: the first bar retracts from 0.4 to 0.8 s, the second bar slides in from 1.0 to 1.4
    /// s and then removes the block layer, and from 1.4 s the group scrolls into place over 0.75 s.
    /// </summary>
    public void ShowSecondBar(RectTransform bar) {
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out", 1, 0.4f);
        firstBar.DOAnchorPosX(barHidePosX, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });
        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        // The group starts half its height above its rest point: a 600-high group starts at y 300
        // and eases down to 0. The content height is set to match.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1);
        secondBar.DOAnchorPosX(secondBarStayPosX, 0.4f).SetDelay(1).OnComplete(() => {
            BlockLayer.Remove(0);
        });
        bar.DOKill();
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);

    }

    /// <summary>
    /// Does nothing when no group is on show. Otherwise it retracts the second bar and optionally
    /// brings the first bar back, with input blocked until the first bar arrives or, without it, at
    /// once.
    /// </summary>
    public void HideSecondBar(bool showFirstBar = true) {
        if (m_SecondContent.childCount == 0) return;
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out", 1, 0.4f);
        secondBar.DOAnchorPosX(barHidePosX, 0.4f).SetDelay(0.4f).OnComplete(() => {
            foreach (RectTransform child in m_SecondContent) {
                ToggleGroup tg = child.GetComponent<ToggleGroup>();
                // allowSwitchOff is raised briefly so the ToggleGroup lets every toggle be turned
                // off, then lowered again; each content child needs a ToggleGroup and each of its
                // children a Toggle.
                tg.allowSwitchOff = true;
                foreach (Transform sub in child) {
                    sub.GetComponent<Toggle>().isOn = false;
                }
                tg.allowSwitchOff = false;
            }
            secondBar.gameObject.SetActive(false);
            secondBar.Find("CloseBtn").gameObject.SetActive(false);
        });
        if (showFirstBar) {
            firstBar.gameObject.SetActive(true);
            firstBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
            firstBar.DOAnchorPosX(firstBarStayPosX, 0.4f).SetDelay(0.9f).OnComplete(() => {
                BlockLayer.Remove();
            });
        }
        else {
            BlockLayer.Remove();
        }
        // The confirm message goes out immediately, not after the animation. It reads the group
        // still in content: "ColorIcons" gives "OnColorConfirmed".
        var confirmIcon = m_SecondContent.GetChild(0);
        var sendFuncName = "On" + confirmIcon.name.Substring(0, confirmIcon.name.Length - 5) + "Confirmed";
        GamePageManager.gamePageInstance.baseGameViewController.SendMessage(sendFuncName, SendMessageOptions.DontRequireReceiver);
        foreach (var mr in secondIconMessageReciever) {
            mr.SendMessage(sendFuncName, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends shown groups back to storage, parked at (2000, 2000) and inactive, so the content is
    /// empty before the next group is added.
    /// </summary>
    void ClearSecondBarContent() {
        if (m_SecondContent.childCount > 0) {
            foreach (Transform child in m_SecondContent) {
                var childRect = child as RectTransform;
                childRect.SetParent(secondIconParent);
                childRect.anchoredPosition = new Vector2(2000, 2000);
                childRect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Passes straight through to BasePopUp.Show with the given prefab name and start transform.
    /// </summary>
    public T ShowSecondPopup<T>(string prefabName, Transform startPos) {
        return BasePopUp.Show<T>(prefabName, startPos);
    }

    /// <summary>
    /// Touch stays disabled during the 0.5 s scale-in so the button can't be clicked mid-animation.
    /// The click handler hides the button, calls the callback and removes its own listeners, so
    /// each call gives one click; calling again replaces the callback.
    /// </summary>
    public void ShowNextStepBtn(Action clickCallBack) {
        if (btnNext != null) {
            GamePageManager.gamePageInstance.PlayQuanpingsmallParticleAt(btnNext.transform.position, false);
            btnNext.gameObject.SetActive(true);
            UITouchScale nextTouch = btnNext.GetComponent<UITouchScale>();
            nextTouch.enabled = false;
            btnNext.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                nextTouch.enabled = true;
            });
            nextTouch.onTouchClick.RemoveAllListeners();
            nextTouch.onTouchClick.AddListener(() => {
                nextTouch.enabled = false;
                btnNext.transform.localScale = Vector3.zero;
                btnNext.gameObject.SetActive(false);
                if (clickCallBack != null) clickCallBack();
                nextTouch.onTouchClick.RemoveAllListeners();
            });
        }
    }

    /// <summary>
    /// Only reveals the button with touch disabled until the scale-in ends; no click handler is
    /// attached here.
    /// </summary>
    public void ShowShareBtn() {
        if (btnShare != null) {
            UITouchScale shareTouch = btnShare.GetComponent<UITouchScale>();
            shareTouch.enabled = false;
            btnShare.gameObject.SetActive(true);
            btnShare.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                shareTouch.enabled = true;
            });
        }
    }

    /// <summary>
    /// Pushes t 7.68 world units further from x = 0: x 2 becomes 9.68 and x -2 becomes -9.68. x
    /// exactly 0 goes to 7.68.
    /// </summary>
    public static void SetupTransform(Transform t) {
        float offsetX = 7.68f;
        if (t.position.x < 0) {
            offsetX = -offsetX;
        }
        t.position += new Vector3(offsetX, 0, 0);
    }

    /// <summary>
    /// Moves 7.68 back toward the centre, reversing SetupTransform: 9.68 - 7.68 = 2 &gt; 0, so it
    /// moves to 2; -9.68 moves right to -2. At x 7.68 or below the offset stays positive.
    /// </summary>
    public static void ShowTransform(Transform t, Action callback = null, bool sound = true) {
        if (sound) {
            AudioManager.Instance.PlaySoundEffect("UI/tray_in");
        }
        t.gameObject.SetActive(true);
        float offsetX = 7.68f;
        if (t.position.x - offsetX > 0) {
            offsetX = -offsetX;
        }
        t.DOMoveX(offsetX, 0.7f).SetEase(Ease.OutBack).SetRelative().OnComplete(() => {
            if (callback != null) {
                callback();
            }
        });
    }

    /// <summary>
    /// Animated version of SetupTransform's push away from x = 0, over 0.7 s with InBack. Unlike
    /// ShowTransform it does not change active state.
    /// </summary>
    public static void HideTransform(Transform t, Action callback = null, bool sound = true) {
        if (sound) {
            AudioManager.Instance.PlaySoundEffect("UI/tray_out");
        }
        float offsetX = 7.68f;
        if (t.position.x < 0) {
            offsetX = -offsetX;
        }
        t.DOMoveX(offsetX, 0.7f).SetEase(Ease.InBack).SetRelative().OnComplete(() => {
            if (callback != null) {
                callback();
            }
        });
    }

    /// <summary>
    /// Bottom counterpart of HideFirstBar, sliding down to Y -280 before deactivating.
    /// </summary>
    public void HideBottomFirstBar() {
        bottomFirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out");
        bottomFirstBar.DOAnchorPosY(firstBottomBarHidePosY, 0.4f).OnComplete(() => {
            bottomFirstBar.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Bottom counterpart of ShowFirstBar, rising to Y 30 after a 0.9 s delay.
    /// </summary>
    public void ShowBottomFirstBar(Action callBack = null) {
        bottomFirstBar.gameObject.SetActive(true);
        bottomFirstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        bottomFirstBar.DOAnchorPosY(firstBottomBarStayPosY, 0.4f).SetDelay(0.9f).OnComplete(() => {
            if (callBack != null) callBack();
        });
    }

    public void ShowBottomSecondBar(string barName) {
        foreach (var item in BottomSecondIcons) {
            if (item.name == barName) {
                AudioManager.Instance.PlaySoundEffect("Vo/12");
                ShowBottomSecondBar(item.GetComponent<RectTransform>());
            }
        }
    }

    public void ShowBottomSecondBar(int index) {
        ShowBottomSecondBar(BottomSecondIcons[index].GetComponent<RectTransform>());
    }

    /// <summary>
    /// Unlike the left side, the first bottom bar is not retracted. If the second bar is already
    /// open, groups are swapped in place: no slide, the block is removed at once and the group
    /// moves with no delay.
    /// </summary>
    public void ShowBottomSecondBar(RectTransform bar) {
        BlockLayer.Show("BlockLayer2");
        ClearBottomSecondBarContent();
        bool needMove = !bottomSecondBar.gameObject.activeSelf;
        bottomSecondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_BottomSecondContent);
        bar.localScale = Vector3.one;
        // The group starts half its width to the left: an 800-wide group starts at x -400 and
        // eases to 0. The content width is set to match.
        bar.anchoredPosition = new Vector2(-bar.sizeDelta.x * 0.5f, 0);
        m_BottomSecondContent.sizeDelta = new Vector2(bar.sizeDelta.x, m_BottomSecondContent.sizeDelta.y);
        m_BottomSecondContent.anchoredPosition = Vector2.zero;
        float delayTime = 1.4f;
        if (needMove) {
            bottomSecondBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1);
            bottomSecondBar.DOAnchorPosY(secondBottomBarStayPosY, 0.4f).SetDelay(1).OnComplete(() => {
                BlockLayer.Remove();
            });
        }
        else {
            delayTime = 0;
            BlockLayer.Remove();
        }
        bar.DOKill();
        bar.DOAnchorPosX(0, 0.75f).SetDelay(delayTime).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Bottom counterpart of HideSecondBar, with the second bar dropping to Y 30 and the same
    /// confirm message built from the first content child.
    /// </summary>
    public void HideBottomSecondBar(bool showFirstBar = true) {
        if (m_BottomSecondContent.childCount == 0) return;
        BlockLayer.Show("BlockLayer2");
        bottomSecondBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/tray_out", 1, 0.4f);
        bottomSecondBar.DOAnchorPosY(secondBottomBarHidePosY, 0.4f).SetDelay(0.4f).OnComplete(() => {
            foreach (RectTransform child in m_BottomSecondContent) {
                ToggleGroup tg = child.GetComponent<ToggleGroup>();
                tg.allowSwitchOff = true;
                foreach (Transform sub in child) {
                    sub.GetComponent<Toggle>().isOn = false;
                }
                tg.allowSwitchOff = false;
            }
            bottomSecondBar.gameObject.SetActive(false);
            bottomSecondBar.Find("CloseBtn").gameObject.SetActive(false);
        });
        if (showFirstBar) {
            bottomFirstBar.gameObject.SetActive(true);
            bottomFirstBar.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
            bottomFirstBar.DOAnchorPosY(firstBottomBarStayPosY, 0.4f).SetDelay(0.9f).OnComplete(() => {
                BlockLayer.Remove();
            });
        }
        else {
            BlockLayer.Remove();
        }
        var confirmIcon = m_BottomSecondContent.GetChild(0);
        var sendFuncName = "On" + confirmIcon.name.Substring(0, confirmIcon.name.Length - 5) + "Confirmed";
        GamePageManager.gamePageInstance.baseGameViewController.SendMessage(sendFuncName, SendMessageOptions.DontRequireReceiver);
        foreach (var mr in secondIconMessageReciever) {
            mr.SendMessage(sendFuncName, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Bottom counterpart of ClearSecondBarContent, returning groups to the bottom storage parent.
    /// </summary>
    void ClearBottomSecondBarContent() {
        if (m_BottomSecondContent.childCount > 0) {
            foreach (Transform child in m_BottomSecondContent) {
                var childRect = child as RectTransform;
                childRect.SetParent(secondIconParentBottom);
                childRect.anchoredPosition = new Vector2(2000, 2000);
                childRect.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same wiring as SetupSecondIcon, except that a click only plays a random sound besides the
    /// change message and triggers no close animation.
    /// </summary>
    void SetupBottomSecondIcon(HorizontalLayoutGroup hg) {
        hg.gameObject.SetActive(false);
        foreach (Transform c in hg.transform) {
            ToolIconButton btn = c.GetComponent<ToolIconButton>();
            btn.onClickEvent.RemoveAllListeners();
            btn.onClickEvent.AddListener(() => {
                string sendFuncName = "OnChange" + hg.name.Substring(0, hg.name.Length - 5);
                GamePageManager.gamePageInstance.baseGameViewController.SendMessage(sendFuncName, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                foreach (var mr in secondIconMessageReciever) {
                    mr.SendMessage(sendFuncName, btn.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            });
            btn.onClickEvent.AddListener(() => {
                GamePageManager.gamePageInstance.PlayRandomSound();
            });
        }
    }

}
