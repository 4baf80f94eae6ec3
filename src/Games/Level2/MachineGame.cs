/*
 * Runs a guided, tap-by-tap crafting sequence. The player picks one of two eggs, opens it, chooses
 * a capsule from a sliding panel and drags it onto the egg, then closes the egg. Next the machine
 * runs through cover, flavor needle and handle steps, and finally the player picks decorations
 * until a hat, a tag and a wrap are chosen, which shows the button that completes the level. Each
 * step is chained through animation callbacks and DOTween OnComplete handlers, and each step turns
 * on the next touch target and hand tip. Counters and first-click flags decide which branch a
 * repeated tap on the same target takes, nowEgg steers egg-dependent positions and slot indices,
 * and BlockLayer.Show/Remove pairs hold input while panels move.
 */
using System;
using UnityEngine;
using Bone2D;
using UnityEngine.UI;
using DG.Tweening;
namespace Level2
{
    public class MachineGame : MonoBehaviour
    {
        /// <summary>
        /// Passed to AudioManager as background music when StartGame runs.
        /// </summary>
        public AudioClip bgm;
        /// <summary>
        /// The two selectable eggs; the chosen one is stored in nowEgg and the other jumps away and
        /// is deactivated.
        /// </summary>
        [Header("选择一个蛋")]
        public Armature redEgg;
        public Armature blueEgg;
        /// <summary>
        /// Choice prompt and the two tap areas, enabled only when the blue egg's intro animation
        /// completes.
        /// </summary>
        public Transform chooseEggTip;
        public Transform chooseRedEggClick;
        public Transform chooseBlueEggClick;
        [Header("胶囊")]
        public Transform eggTouch;
        /// <summary>
        /// Panel whose children are looked up by path: Container/Content (holding DropButton and
        /// the Surprise and Normal scroll bars) and Mask.
        /// </summary>
        public RectTransform capsulePanel;
        /// <summary>
        /// Its displayIndex is set to capsuleIndex when the capsule panel closes with a selection.
        /// </summary>
        public DisplaySpriteFrames capsuleFrames;
        /// <summary>
        /// Reparented under the chosen egg's lower slot in ShowEggTouch and enabled as the drop
        /// target for eggTool.
        /// </summary>
        public Transform eggCollider;
        /// <summary>
        /// Draggable capsule tool that slides in from the chosen egg's side; its UGUIDrag is
        /// disabled while it slides.
        /// </summary>
        public RectTransform eggTool;
        [Header("机器")]
        public Transform machine;
        public Transform machineTouch;
        /// <summary>
        /// Set to -1 when the machine appears, then to 1 for the red egg or 0 for the blue egg once
        /// the cover is closed.
        /// </summary>
        public Bone2D.Slot machineEggSlot;
        /// <summary>
        /// Close-up cover view, shown while the machine's own coverdown and coverup sprites are
        /// hidden.
        /// </summary>
        public RectTransform coverPanel;
        public Armature cover;
        public Bone2D.Slot coverEggSlot;
        public Transform coverTouch;
        public Transform coverEggTouch;
        [Header("针管")]
        public Transform needleTouch;
        public RectTransform flavorPanel;
        /// <summary>
        /// Shows the flavor currently picked in SelectFlavor.
        /// </summary>
        public Bone2D.Slot needleSlot;
        /// <summary>
        /// eggSlot1 to eggSlot5 all receive the same flavorIndex on the second needle tap.
        /// </summary>
        public Bone2D.Slot eggSlot1;
        public Bone2D.Slot eggSlot2;
        public Bone2D.Slot eggSlot3;
        public Bone2D.Slot eggSlot4;
        public Bone2D.Slot eggSlot5;
        /// <summary>
        /// Kept at zero scale until the first flavor pick makes it visible and pulsing.
        /// </summary>
        public UITouchScale confirmButton;
        [Header("摇杆")]
        public Transform handleTouch;
            [Header("选择装饰")]
    public RectTransform decoraPanel;
    /// <summary>
    /// Decoration category boards, indexed by the button index given to OnDecoraBtnClick; one at a
    /// time is moved under decoraContent.
    /// </summary>
    public RectTransform[] decorations;
    /// <summary>
    /// Its active state tells OnDecoraBtnClick whether the board has already been slid in.
    /// </summary>
    public RectTransform bord;
    public RectTransform decoraContent;
    public Transform decorationArmature;
    /// <summary>
    /// Hat slots (tire1Slot, tire11Slot, tire21Slot) and tag slots (pendant6Slot, pendant19Slot);
    /// SelectDecora picks one slot per category by index range.
    /// </summary>
    public Slot tire1Slot;
    public Slot tire11Slot;
    public Slot tire21Slot;
    public Slot pendant6Slot;
    public Slot pendant19Slot;
    /// <summary>
    /// Packing view that replaces the machine on the first wrap choice; eggSlot and wrapSlot
    /// display the chosen wrap.
    /// </summary>
    public Armature packingEggs;
    public Slot eggSlot;
    public Slot wrapSlot;
            /// <summary>
            /// Set in the choose-egg jump callbacks and read by every later step that differs
            /// between the red and blue egg.
            /// </summary>
            Bone2D.Armature nowEgg;
        /// <summary>
        /// Toggled by the drop button; OnEggTouch resets it to false so the first drop-button press
        /// opens the panel.
        /// </summary>
        bool capsuleIsDrop;

        /// <summary>
        /// False until the first egg tap; the first tap opens the egg, the next one closes it.
        /// </summary>
        bool eggFirstTouch;
        /// <summary>
        /// -1 means no capsule picked; HideCapsulePanel uses this to choose between leaving with a
        /// capsule and simply sliding back.
        /// </summary>
        int capsuleIndex = -1;
        public Image selectCapsuleImage;
        /// <summary>
        /// First machine tap opens the cover panel, second runs the closing animations and
        /// decoration panel; later taps only hide the touch area.
        /// </summary>
        int machineClickCount;
        /// <summary>
        /// Separates the first cover tap (open) from the second (put the cover back on the
        /// machine).
        /// </summary>
        bool coverFirstClick;

        /// <summary>
        /// Counts needle taps: 1 opens the flavor panel, 2 pours the flavor.
        /// </summary>
        int clickCount;
        int flavorIndex;
        /// <summary>
        /// hated, taged and wraped are set once a hat, a tag and a wrap are chosen and are never
        /// cleared; all three are required for the next-step button.
        /// </summary>
        bool hated, taged, wraped;
        /// <summary>
        /// Shows both eggs and starts their intro animation 0; the choice prompt waits for the blue
        /// egg's animation callback, so taps are only possible after it.
        /// </summary>
        public void StartGame()
        {

            AudioManager.Instance.PlayBgMusic(bgm);            
            redEgg.gameObject.SetActive(true);
            blueEgg.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/egg");
            AudioManager.Instance.PlaySoundEffect("Vo/2");
            redEgg.PlayAnimationByIndex(0);
            blueEgg.PlayAnimationByIndex(0,()=>
            {
                chooseEggTip.gameObject.SetActive(true);
                chooseRedEggClick.gameObject.SetActive(true);
                chooseBlueEggClick.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Hides the choice prompt and tap areas first so the other egg cannot also be chosen, then
        /// jumps the blue egg to (4.87, -2.71) with jump power 0.8, 2 jumps, over 1 second before
        /// showing the red egg's touch point.
        /// </summary>
        public void ChooseRedEgg()
        {
            chooseRedEggClick.gameObject.SetActive(false);
            chooseBlueEggClick.gameObject.SetActive(false);
            chooseEggTip.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/move2");
            blueEgg.transform.DOJump(new Vector3(4.87f, -2.71f, 0), 0.8f, 2, 1).OnComplete(() =>
            {
                blueEgg.gameObject.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("Vo/13");
                redEgg.PlayAnimationByIndex(1,()=>{
                    ShowEggTouch();

                });
                nowEgg = redEgg;
            });
        }


        /// <summary>
        /// Mirror of ChooseRedEgg: the red egg leaves to (-6.59, -2.5), the same point OnEggTouch
        /// later sends it to when it closes.
        /// </summary>
        public void ChooseBlueEgg()
        {
            chooseRedEggClick.gameObject.SetActive(false);
            chooseBlueEggClick.gameObject.SetActive(false);
            chooseEggTip.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/move2");
            redEgg.transform.DOJump(new Vector3(-6.59f, -2.5f, 0), 0.8f, 2, 1).OnComplete(() =>
            {
                redEgg.gameObject.SetActive(false);
                AudioManager.Instance.PlaySoundEffect("Vo/13");
                blueEgg.PlayAnimationByIndex(1,()=>{
                    ShowEggTouch();
                });       
                         nowEgg = blueEgg;
            });
        }

        /// <summary>
        /// Attaches the tap area to the egg's upper slot and the drop collider to its lower slot,
        /// found by child path, and zeroes their local positions so both sit on and move with those
        /// slots.
        /// </summary>
        void ShowEggTouch()
        {
            eggTouch.SetParent(nowEgg.transform.Find("slots/eggup_1"));
            eggCollider.SetParent(nowEgg.transform.Find("slots/eggdown_1"));
            eggCollider.transform.localPosition = Vector3.zero;
            eggTouch.transform.localPosition = Vector3.zero;
            eggTouch.gameObject.SetActive(true);
            LevelPageManager.Instance.uiController.ShowHandClickTip(eggTouch.position);
        }

        /// <summary>
        /// First tap plays open animation 2, shows the capsule panel and slides its content to y
        /// 237 after a 0.4 s delay, then points the hand at DropButton. The tap after the capsule
        /// is placed (OnCapsuleToolHover re-enables eggTouch) plays close animation 3 and jumps the
        /// egg off before ShowMachine.
        /// </summary>
        public void OnEggTouch()
        {
            eggTouch.gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.HideHandClickTip();
            if (!eggFirstTouch)
            {
                eggFirstTouch = true;
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/open");
                nowEgg.PlayAnimationByIndex(2, () =>
                {
                    capsulePanel.gameObject.SetActive(true);
                    RectTransform content = capsulePanel.Find("Container/Content").GetComponent<RectTransform>();
                    StartCoroutine(LevelPageManager.Instance.uiController.HideUI());
                    content.DOAnchorPosY(237, 0.4f).SetDelay(0.4f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("Vo/11");
                        LevelPageManager.Instance.uiController.ShowHandClickTip(content.Find("DropButton").transform.position);
                    });
                    capsuleIsDrop = false;
                });
            }
            else
            {

                nowEgg.PlayAnimationByIndex(3, () =>
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/close");
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/move2");
                    if (nowEgg == redEgg)
                    {
                        redEgg.transform.DOJump(new Vector3(-6.59f, -2.5f, 0), 0.8f, 2, 1).OnComplete(() =>
                        {
                            redEgg.gameObject.SetActive(false);
                            ShowMachine();
                        });
                    }
                    else
                    {
                        blueEgg.transform.DOJump(new Vector3(4.87f, -2.71f, 0), 0.8f, 2, 1).OnComplete(() =>
                        {
                            blueEgg.gameObject.SetActive(false);
                            ShowMachine();
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Alternates between showing and hiding the capsule list on each press, tracked by
        /// capsuleIsDrop.
        /// </summary>
        public void OnCapsuleDropButtonClick()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
            if (!capsuleIsDrop)
            {
                ShowCapsulePanel();
                capsuleIsDrop = true;
            }
            else
            {
                HideCapsulePanel();
                capsuleIsDrop = false;
            }

        }

        /// <summary>
        /// Blocks input, kills any running content tween, resets both capsule bars to x -1110, then
        /// slides the content down to y -370. On arrival the bars swing to x -250 over 1 s (the
        /// surprise bar 0.3 s later) and input is released while they are still moving.
        /// </summary>
        public void ShowCapsulePanel()
        {
            BlockLayer.Show("BlockLayer2");
            capsulePanel.Find("Mask").gameObject.SetActive(true);
            capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOKill();
            RectTransform surpriseBar = capsulePanel.Find("Container/Content/Surprise/Viewport/Content").GetComponent<RectTransform>();
            surpriseBar.anchoredPosition = new Vector2(-1110, -25);
            RectTransform normalBar = capsulePanel.Find("Container/Content/Normal/Viewport/Content").GetComponent<RectTransform>();
            normalBar.anchoredPosition = new Vector2(-1110, -25);
            capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOAnchorPosY(-370, 0.4f).OnComplete(() =>
            {
                surpriseBar.DOKill();
                AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,1.3f);
                surpriseBar.DOAnchorPosX(-250, 1).SetEase(Ease.InOutSine).SetDelay(0.3f);
                normalBar.DOKill();
                AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,1.3f);
                normalBar.DOAnchorPosX(-250, 1).SetEase(Ease.InOutSine);
                BlockLayer.Remove();
            });
        }

        /// <summary>
        /// Two exits. With a capsule picked, content rises to y 371, the panel closes, the picked
        /// frame is shown on eggTool and the tool slides in over 3 s. Without one, content just
        /// returns to y 237, the resting spot used when the panel first opens.
        /// </summary>
        public void HideCapsulePanel()
        {
            if (capsuleIndex != -1)
            {
                LevelPageManager.Instance.uiController.HideHandClickTip();
                RectTransform content = capsulePanel.Find("Container/Content").GetComponent<RectTransform>();
                //Exit by drop
                BlockLayer.Show("BlockLayer2");
                capsulePanel.Find("Mask").gameObject.SetActive(false);
                content.DOKill();
                AudioManager.Instance.PlaySoundEffect("Vo/19");
                content.DOAnchorPosY(371, 0.8f).SetDelay(0.4f).OnComplete(() =>
                {
                    capsulePanel.gameObject.SetActive(false);
                    StartCoroutine(LevelPageManager.Instance.uiController.ShowUI());
                    capsuleFrames.displayIndex = capsuleIndex;
                    eggTool.gameObject.SetActive(true);
                    // -190 is the end x for the blue egg; the red egg starts the tool at x 500 and
                    // ends at x 190, the blue one starts at -500 and ends at -190.
                    float width = -190;
                    if (nowEgg == redEgg)
                    {
                        eggTool.anchoredPosition = new Vector2(500, -171);
                        width = 190;
                    }
                    else
                        eggTool.anchoredPosition = new Vector2(-500, -171);
                    // Dragging is enabled only after the slide ends, together with the collider
                    // and a drag hint from tool to collider, so the tool cannot be grabbed
                    // mid-tween.
                    eggTool.GetComponent<UGUIDrag>().enabled = false;
                    eggTool.DOAnchorPosX(width, 3).SetEase(Ease.OutBack).OnComplete(() =>
                    {

                        LevelPageManager.Instance.uiController.ShowHandTip(eggTool.position, eggCollider.transform.position, 1f);
                        eggCollider.gameObject.SetActive(true);
                        eggTool.GetComponent<UGUIDrag>().enabled = true;
                    });
                    BlockLayer.Remove();
                });
            }
            else
            {
                //Exit by open
                BlockLayer.Show("BlockLayer2");
                capsulePanel.Find("Mask").gameObject.SetActive(false);
                capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOKill();
                capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOAnchorPosY(237, 0.4f).OnComplete(() =>
                {
                    BlockLayer.Remove();
                });
            }
        }

        /// <summary>
        /// The capsule index is the number after the first 14 characters of the object's name,
        /// minus 1, plus 24 when the name contains "senior"; a suffix of 3 gives 2, or 26 for a
        /// senior capsule. A shorter or non-numeric name makes Substring or int.Parse throw.
        /// </summary>
        public void OnSelectCapsule(GameObject go)
        {
            capsuleIndex = int.Parse(go.name.Substring(14)) - 1;
            if (go.name.Contains("senior"))
                capsuleIndex += 24;
            PlayerPrefs.SetInt("DiyCapsuleKeep", capsuleIndex);
            selectCapsuleImage.sprite = go.GetComponent<Image>().sprite;
            selectCapsuleImage.transform.GetComponent<UITouchScale>().Anim();
            // Turns the second sibling of the preview image white; DellyAnim then animates that
            // sibling 0.2 s after the preview itself.
            selectCapsuleImage.transform.parent.GetChild(1).GetComponent<Image>().color = Color.white;
            StartCoroutine(DellyAnim());
        }
        System.Collections.IEnumerator DellyAnim()
        {
            yield return new WaitForSeconds(0.2f);
            selectCapsuleImage.transform.parent.GetChild(1).GetComponent<UITouchScale>().Anim();
        }
        /// <summary>
        /// Runs when the dragged tool reaches the egg. It stops drag and auto-return, hides the
        /// tool and moves its first child (the capsule sprite) under the collider's parent, the
        /// egg's lower slot, tweening it to that slot's origin over 0.3 s.
        /// </summary>
        public void OnCapsuleToolHover(CollisionTriggerTool tool)
        {
            BlockLayer.Show("BlockLayer2");
            tool.SetDragEnable(false);
            tool.drager.releaseAutoBack = false;
            Transform style = tool.transform.GetChild(0);
            style.SetParent(eggCollider.transform.parent);
            tool.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/puton");
            style.DOLocalMove(Vector3.zero, 0.3f).OnComplete(() =>
            {
                // Depth is 0.006 for the red egg and -0.006 for the blue egg, and sortingOrder is
                // reset to 0, to place the capsule relative to the egg's own parts.
                float z = 0.006f;
                if (nowEgg == blueEgg)
                    z = -0.006f;
                style.localPosition = new Vector3(style.localPosition.x, style.localPosition.y, z);
                style.GetComponent<SpriteRenderer>().sortingOrder = 0;
                // Re-enabling the egg tap here leads into the second branch of OnEggTouch, which
                // closes the egg.
                eggTouch.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Vo/14");
                LevelPageManager.Instance.uiController.ShowHandClickTip(eggTouch.position);
                BlockLayer.Remove();
            });
        }

        /// <summary>
        /// Clears the machine's egg display with -1 and jumps the machine to local x 0, keeping its
        /// y and z, with power 1, 2 jumps, over 1 s, before enabling the first machine tap.
        /// </summary>
        void ShowMachine()
        {
            machine.gameObject.SetActive(true);
            machineEggSlot.displayIndex = -1;
            Vector3 pos = new Vector3(0, machine.transform.localPosition.y, machine.transform.localPosition.z);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/mould");
            machine.transform.DOLocalJump(pos, 1, 2, 1).OnComplete(() =>
            {
                machineTouch.gameObject.SetActive(true);
                LevelPageManager.Instance.uiController.ShowHandClickTip(machineTouch.transform.position);
            });
        }

        public void OnMachineClick()
        {
            machineClickCount++;
            machineTouch.gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.HideHandClickTip();
            if (machineClickCount == 1)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/open");
                ShowCoverPanel();
            }
            else if (machineClickCount == 2)
            {

                AudioManager.Instance.PlaySoundEffect("Vo/24");
                // Reached only after the handle step, because DelayHandleClick re-enables
                // machineTouch; plays machine animations 2 then 3 before the decoration panel.
                machine.GetComponent<Armature>().PlayAnimationByIndex(2, () =>
                {
                    machine.GetComponent<Armature>().PlayAnimationByIndex(3,()=>{
                        ShowDecoraPanel();
                    });
                });
            }
        }


        /// <summary>
        /// Hides the machine's coverdown and coverup sprites while the close-up cover view is
        /// shown, and sets its egg to index 1 for red or 0 for blue. Animations 1 and 2 run in
        /// sequence, then 3 starts as the cover becomes tappable.
        /// </summary>
        void ShowCoverPanel()
        {
            machine.Find("slots/coverdown").gameObject.SetActive(false);
            machine.Find("slots/coverup").gameObject.SetActive(false);
            if (nowEgg == redEgg)
            {
                coverEggSlot.displayIndex = 1;
            }
            else
            {
                coverEggSlot.displayIndex = 0;
            }
            coverPanel.gameObject.SetActive(true);
            cover.PlayAnimationByIndex(1, () =>
            {
                cover.PlayAnimationByIndex(2, () =>
                {
                    cover.PlayAnimationByIndex(3);
                    coverTouch.gameObject.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Sounds/Vo/21");
                    LevelPageManager.Instance.uiController.ShowHandClickTip(coverTouch.transform.position);
                });
            });
        }


        /// <summary>
        /// First tap opens the cover (animations 4 then 5) and offers the egg tap. The second tap,
        /// enabled again by OnCoverEggClick, plays 8, restores the machine's cover sprites, shows
        /// the egg inside the machine with the same red 1 / blue 0 mapping, and moves on to the
        /// needle.
        /// </summary>
        public void OnCoverClick()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
            coverTouch.gameObject.SetActive(false);
            if (!coverFirstClick)
            {
                coverFirstClick = true;
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/open");
                cover.PlayAnimationByIndex(4, () =>
                {

                    cover.PlayAnimationByIndex(5);
                    coverEggTouch.gameObject.SetActive(true);
                    LevelPageManager.Instance.uiController.ShowHandClickTip(coverEggTouch.transform.position);
                });
            }
            else
            {
                cover.PlayAnimationByIndex(8, () =>
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/puton2");
                    machine.Find("slots/coverdown").gameObject.SetActive(true);
                    machine.Find("slots/coverup").gameObject.SetActive(true);
                    if (nowEgg == redEgg)
                    {
                        machineEggSlot.displayIndex = 1;
                    }
                    else
                    {
                        machineEggSlot.displayIndex = 0;
                    }
                    coverPanel.gameObject.SetActive(false);
                    ShowFlavorClick();
                });
            }
        }

        /// <summary>
        /// Puts the egg into the cover (animations 6 then 7) and re-enables coverTouch so the next
        /// OnCoverClick takes its second branch.
        /// </summary>
        public void OnCoverEggClick()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/puton2");
            coverEggTouch.gameObject.SetActive(false);
            cover.PlayAnimationByIndex(6, () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/close");
                cover.PlayAnimationByIndex(7, () =>
                {
                    coverTouch.gameObject.SetActive(true);
                    LevelPageManager.Instance.uiController.ShowHandClickTip(coverTouch.transform.position);
                });
            });
        }

        /// <summary>
        /// Starts machine animation 7 and enables the needle tap for the first OnNeedleClick.
        /// </summary>
        void ShowFlavorClick()
        {
            AudioManager.Instance.PlaySoundEffect("22");
            machine.GetComponent<Armature>().PlayAnimationByIndex(7);
            needleTouch.gameObject.SetActive(true);
            LevelPageManager.Instance.uiController.ShowHandClickTip(needleTouch.transform.position);
        }

        /// <summary>
        /// First tap plays animation 8 then opens the flavor panel; OnFlavorConfirm re-enables the
        /// needle. Second tap plays 10, copies flavorIndex to all five egg slots, then plays 12 and
        /// 13 and enables the handle.
        /// </summary>
        public void OnNeedleClick()
        {
            clickCount++;
            LevelPageManager.Instance.uiController.HideHandClickTip();
            needleTouch.gameObject.SetActive(false);
            if (clickCount == 1)
            {
                machine.GetComponent<Armature>().PlayAnimationByIndex(8, () =>
                {
                    ShowFlavorPanel();
                });

            }
            else if (clickCount == 2)
            {
                machine.GetComponent<Armature>().PlayAnimationByIndex(10, () =>
                {
                    eggSlot1.displayIndex = flavorIndex;
                    eggSlot2.displayIndex = flavorIndex;
                    eggSlot3.displayIndex = flavorIndex;
                    eggSlot4.displayIndex = flavorIndex;
                    eggSlot5.displayIndex = flavorIndex;
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/pour");
                    machine.GetComponent<Armature>().PlayAnimationByIndex(12, () =>
                    {
                        AudioManager.Instance.PlaySoundEffect("UI/shiny");
                        LevelPageManager.Instance.f5Particle.Play();
                        machine.GetComponent<Armature>().PlayAnimationByIndex(13, () =>
                        {
                            handleTouch.gameObject.SetActive(true);
                            AudioManager.Instance.PlaySoundEffect("Vo/15");
                            LevelPageManager.Instance.uiController.ShowHandClickTip(handleTouch.position);
                        });
                    });
                });
            }
        }

        /// <summary>
        /// Resets the container to x -800 off screen and slides it to 0 over 0.4 s after a 0.8 s
        /// delay with an overshoot ease, holding input until it lands.
        /// </summary>
        void ShowFlavorPanel()
        {
            RectTransform container = flavorPanel.Find("Container").GetComponent<RectTransform>();
            container.anchoredPosition = new Vector2(-800, 0);
            flavorPanel.gameObject.SetActive(true);
            BlockLayer.Show("BlockLayer2");
            container.DOAnchorPosX(0, 0.4f).SetDelay(0.8f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("Vo/3");
                BlockLayer.Remove();
            });
        }

        /// <summary>
        /// While the confirm button's scale is still zero, sets its target to full scale and starts
        /// an endless 1-second yoyo scale tween toward 0.86. Every call records the index and shows
        /// it on the needle.
        /// </summary>
        public void SelectFlavor(int index)
        {
            if (confirmButton.transform.localScale == Vector3.zero)
            {
                confirmButton.target.localScale = Vector3.one;
                confirmButton.transform.DOScale(Vector3.one * 0.86f, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
            flavorIndex = index;
            needleSlot.displayIndex = index;
        }
        /// <summary>
        /// Stops the button's pulse, starts machine animation 9, and slides the panel back to x
        /// -800; when hidden, the needle tap returns for the pouring step.
        /// </summary>
        public void OnFlavorConfirm()
        {
            BlockLayer.Show("BlockLayer2");
            confirmButton.transform.DOKill();
            RectTransform container = flavorPanel.Find("Container").GetComponent<RectTransform>();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.8f);
            machine.GetComponent<Armature>().PlayAnimationByIndex(9);
            container.DOAnchorPosX(-800, 0.4f).SetDelay(0.8f).SetEase(Ease.InBack).OnComplete(() =>
            {
                flavorPanel.gameObject.SetActive(false);
                needleTouch.gameObject.SetActive(true);
                LevelPageManager.Instance.uiController.ShowHandClickTip(needleTouch.position);
                BlockLayer.Remove();
            });
        }

        /// <summary>
        /// Starts machine animation 0 and hands the timed part of the handle step to
        /// DelayHandleClick.
        /// </summary>
        public void OnHandleClick()
        {
            handleTouch.gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.HideHandClickTip();
            machine.GetComponent<Armature>().PlayAnimationByIndex(0);
            StartCoroutine(DelayHandleClick());

        }

        /// <summary>
        /// Shows f6Particle for 2.268 s, then plays f5Particle and machine animation 1 and
        /// re-enables machineTouch, which leads to the second OnMachineClick.
        /// </summary>
        System.Collections.IEnumerator DelayHandleClick()
        {
            LevelPageManager.Instance.f6Particle.gameObject.SetActive(true);
            yield return new WaitForSeconds(2.268f);
            LevelPageManager.Instance.f6Particle.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            LevelPageManager.Instance.f5Particle.Play();
            machine.GetComponent<Armature>().PlayAnimationByIndex(1, () =>
            {
                machineTouch.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Vo/23");
                LevelPageManager.Instance.uiController.ShowHandClickTip(machineTouch.position);
            });

        }




                public void ShowDecoraPanel()
        {
            StartCoroutine(DecoraAnimate());
        }

        /// <summary>
        /// Hides the level UI, waits 0.5 s, then drops the panel's first three children to y -55
        /// over 0.2 s each, staggered by 0.1 s, with one rope sound per child.
        /// </summary>
        System.Collections.IEnumerator DecoraAnimate()
        {
            StartCoroutine(LevelPageManager.Instance.uiController.HideUI());
            yield return new WaitForSeconds(0.5f);
            decoraPanel.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.2f);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);
            decoraPanel.GetChild(0).GetComponent<RectTransform>().DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack);
            decoraPanel.GetChild(1).GetComponent<RectTransform>().DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
            decoraPanel.GetChild(2).GetComponent<RectTransform>().DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f).OnComplete(() =>
            {
            });
        }

        /// <summary>
        /// On the first category press the board is inactive, so the decoration armature and board
        /// are shown and the board slides to x 0 over 0.4 s before the category appears; later
        /// presses switch the category at once.
        /// </summary>
        public void OnDecoraBtnClick(int index)
        {
            if (!bord.gameObject.activeSelf)
            {
                AudioManager.Instance.PlaySoundEffect("Vo/12_1");
                decorationArmature.gameObject.SetActive(true);
                bord.gameObject.SetActive(true);
                bord.DOAnchorPosX(0, 0.4f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    ShowDecora(index);
                });
            }
            else
            {
                ShowDecora(index);
            }
        }

        /// <summary>
        /// Sends the board currently under decoraContent back to decoraPanel and hides it, then
        /// slides the chosen board from x -3200 to -1600 over 1 s after 0.3 s. Picking the board
        /// already shown moves it out and straight back, restarting its slide.
        /// </summary>
        void ShowDecora(int index)
        {
            if (decoraContent.childCount != 0)
            {
                decoraContent.GetChild(0).gameObject.SetActive(false);
                decoraContent.GetChild(0).SetParent(decoraPanel);
            }
            decorations[index].transform.SetParent(decoraContent);
            decorations[index].gameObject.SetActive(true);
            decorations[index].anchoredPosition = new Vector2(-3200, 32);

            decorations[index].DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,1.3f);
            decorations[index].DOAnchorPosX(-1600, 1).SetEase(Ease.InOutSine).SetDelay(0.3f);
        }

        /// <summary>
        /// The item index is the number after the first 9 characters of the object's name. The
        /// category comes from the parent's name: containing "hat", else containing "tag", else it
        /// is treated as a wrap.
        /// </summary>
        public void SelectDecora(GameObject go)
        {
            LevelPageManager.Instance.RandomSuprise();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            LevelPageManager.Instance.f7Particle.Play();
            int index = int.Parse(go.name.Substring(9));
            if (go.transform.parent.name.Contains("hat"))
            {
                PlayerPrefs.SetInt("DiyHatKeep", index);
                hated = true;
                // All three hat slots are cleared before one is set. Indexes up to 10 use
                // tire1Slot at index - 1, 11 to 17 use tire11Slot at index - 11, and higher ones
                // use tire21Slot at index - 18; for example 14 shows frame 3 on tire11Slot.
                tire1Slot.displayIndex = -1;
                tire11Slot.displayIndex = -1;
                tire21Slot.displayIndex = -1;
                if (index <= 10)
                {
                    tire1Slot.displayIndex = index - 1;
                }
                else if (index >= 11 && index <= 17)
                {
                    tire11Slot.displayIndex = index - 11;
                }
                else
                {
                    tire21Slot.displayIndex = index - 18;
                }
            }
            else if (go.transform.parent.name.Contains("tag"))
            {
                PlayerPrefs.SetInt("DiyTagKeep", index);
                taged = true;
                // Both tag slots are cleared first; up to 10 uses pendant6Slot at index - 1, above
                // that pendant19Slot at index - 11, so 12 shows frame 1.
                pendant6Slot.displayIndex = -1;
                pendant19Slot.displayIndex = -1;
                if (index <= 10)
                {
                    pendant6Slot.displayIndex = index - 1;
                }
                else
                {
                    pendant19Slot.displayIndex = index - 11;
                }
            }
            else
            {
                PlayerPrefs.SetInt("DiyWrapKeep", index);
                // Only the first wrap choice swaps the machine for packingEggs; each wrap choice
                // sets both slots to index - 1 and replays packing animations 0, 1 and 2.
                if (!wraped)
                {
                    machine.gameObject.SetActive(false);
                    packingEggs.gameObject.SetActive(true);
                }
                wraped = true;
                eggSlot.displayIndex = index - 1;
                wrapSlot.displayIndex = index - 1;
                packingEggs.PlayAnimationByIndex(0, () =>
                {
                    packingEggs.PlayAnimationByIndex(1, () =>
                    {
                        packingEggs.PlayAnimationByIndex(2);
                    });
                });
            }
            // The flags are never reset, so once all three categories have a choice, every further
            // choice calls ShowNextStepBtn again with the same completion callback.
            if (hated && taged && wraped)
            {
                LevelPageManager.Instance.uiController.ShowNextStepBtn(() =>
                {
                    LevelPageManager.Instance.SetLevelComplete();
                });
            }

        }
    }
}
