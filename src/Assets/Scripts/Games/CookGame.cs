/*
 * Runs a candy-making level as a chain of DOTween and Bone2D animation callbacks. The stages are:
 * pick a flavor, melt chocolate in the microwave, brush syrup into a mould, pour filling, pick a
 * capsule, join the egg, then decorate and wrap it. Each stage ends by showing the next touch
 * target or a next-step button whose callback starts the following stage, so the public handlers
 * must fire in that order. The flavor chosen first is later copied as the display index of every
 * flavored slot. Counters and flags on the class track progress within a stage. The capsule, hat,
 * tag and wrap choices are saved to PlayerPrefs, and the level completes once hat, tag and wrap
 * have all been picked.
 */
namespace Level2
{
    using DG.Tweening;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class CookGame : MonoBehaviour
    {
        public AudioClip bgm;
        /// <summary>
        /// Number of syrup dips so far; it also selects the syrup armature animation index and
        /// drives the brush progress bar.
        /// </summary>
        private int brushCount;
        /// <summary>
        /// True between dipping the brush in syrup and painting one mould half; it decides which
        /// branch of OnBrushToolHover applies.
        /// </summary>
        private bool brushDiped;
        /// <summary>
        /// Starts at 3 and is incremented before use as the filling animation index, so the first
        /// bowl click plays animation 4 and meets the completion check of 4.
        /// </summary>
        private int bowlClickCount = 3;
        /// <summary>
        /// Tracks whether the capsule list is pulled down, so the drop button alternates between
        /// ShowCapsulePanel and HideCapsulePanel.
        /// </summary>
        private bool capsuleIsDrop;
        /// <summary>
        /// Stays -1 until a capsule is picked in OnSelectCapsule; HideCapsulePanel only advances
        /// the level when it is not -1.
        /// </summary>
        private int capsuleIndex = -1;
        /// <summary>
        /// Starts at 3 for the same reason as bowlClickCount: the first click plays capsule
        /// animation 4 and reaches the completion value.
        /// </summary>
        private int capsuleClickCount = 3;
        public Image selectCapsuleImage;
        /// <summary>
        /// Chocolate child taken from the dragged tool in OnChocolateHover; it stays referenced
        /// here because the tool object itself is destroyed, and OnMicwaveClick and MicwaveWorkDone
        /// use it afterwards.
        /// </summary>
        private Transform chocolate;
        [Header("选择口味")]
        public RectTransform flavorPanel;
        /// <summary>
        /// Index of the chosen flavor, used as the displayIndex of every flavored slot in later
        /// stages, so those slots must list their images in the same flavor order.
        /// </summary>
        private int flavorIndex;
        public UITouchScale confirmButton;
        public ProgressIndicator progress;
        [Header("【具体操作】")]
        [Header("微波炉")]
        public Transform micwave;
        public Bone2D.Slot micwaveDoor;
        public Transform doorTouch;
        public Transform micwaveTouch;
        public Transform micwaveCollider;
        [Header("巧克力")]
        public RectTransform chocolateTool;
        public Bone2D.Slot chocolate1Slot;
        public Bone2D.Slot chocolate2Slot;
        [Header("糖浆")]
        public Transform syrup;
        public Bone2D.Slot syrup1Slot;
        public Bone2D.Slot syrup2Slot;
        [Header("模具")]
        public Transform mould;
        public Bone2D.Slot mouldRSlot;
        public Bone2D.Slot mouldLSlot;
        public RectTransform brushTool;
        public Bone2D.Slot brushSlot;
        public Transform mouldMain;
        public Transform mouldBody;
        public Transform mouldClick;
        public Transform mouldLClick;
        public Transform mouldRClick;
        public Transform syrupCenter;
        public Transform chooseTip;
        /// <summary>
        /// Set once a hat is chosen; together with taged and wraped it gates the level-complete
        /// button in SelectDecora.
        /// </summary>
        private bool hated;
        [Header("倒入糖浆")]
        public Transform filling;
        public Bone2D.Slot fillingSlot1;
        public Bone2D.Slot fillingSlot2;
        public RectTransform bowlTool;
        public Transform bowlClick;
        public Bone2D.Slot bowlSlot1;
        public Bone2D.Slot bowlSlot2;
        [Header("选择胶囊")]
        public Transform capsule;
        public Bone2D.Slot capsuleSlot;
        public Bone2D.Slot capsuleChooseSlot;
        public RectTransform capsulePanel;
        public Transform capsuleClick;
        [Header("拼蛋")]
        public Transform eggs;
        public Transform eggsClick;
        public Bone2D.Slot eggsSlot1;
        public Bone2D.Slot eggsSlot2;
        public Bone2D.Slot eggsSlot3;
        [Header("选择装饰")]
        public RectTransform decoraPanel;
        private bool taged;
        public RectTransform[] decorations;
        public RectTransform bord;
        public RectTransform decoraContent;
        public Transform decorationArmature;
        public Bone2D.Slot tire1Slot;
        public Bone2D.Slot tire11Slot;
        public Bone2D.Slot tire21Slot;
        public Bone2D.Slot pendant6Slot;
        public Bone2D.Slot pendant19Slot;
        private bool wraped;
        public Bone2D.Armature packingEggs;
        public Bone2D.Slot eggSlot;
        public Bone2D.Slot wrapSlot;

        /// <summary>
        /// Hides the level UI, waits half a second, then drops the first three children of the
        /// decoration panel into place at 0.1 s intervals. The three rope sounds start 0.2 s apart
        /// to match the drops. Once the last child lands, an interstitial ad is requested unless
        /// ads were removed by purchase.
        /// </summary>
        private IEnumerator DecoraAnimate()
        {
            StartCoroutine(LevelPageManager.Instance.uiController.HideUI(0f));
            yield return new WaitForSeconds(0.5f);
            this.decoraPanel.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
            this.decoraPanel.GetChild(0).GetComponent<RectTransform>().DOAnchorPosY(-55f, 0.2f, false).SetEase<Tweener>(Ease.OutBack);
            this.decoraPanel.GetChild(1).GetComponent<RectTransform>().DOAnchorPosY(-55f, 0.2f, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.1f);
            this.decoraPanel.GetChild(2).GetComponent<RectTransform>().DOAnchorPosY(-55f, 0.2f, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.2f).OnComplete<Tweener>(delegate {
                if (!PluginManager.Instance.IsAdRemovedByIAP)
                {
                    AdsManager.Instance.ShowInterstitialWithLoading();
                }
            });
        }

        /// <summary>
        /// Plays the scale animation on the second sibling of the selected capsule image 0.2 s
        /// after the image's own animation in OnSelectCapsule, so the two pulses are staggered.
        /// </summary>
        private IEnumerator DellyAnim()
        {
            yield return new WaitForSeconds(0.2f);
            this.selectCapsuleImage.transform.parent.GetChild(1).GetComponent<UITouchScale>().Anim();
        }

        /// <summary>
        /// With a capsule chosen, the content slides up out of view after a 0.4 s delay. The
        /// capsule slot then shows the chosen index and two capsule animations play in sequence,
        /// and only after that is the capsule touch target shown. With no capsule chosen, the
        /// content only returns to its resting position of 237.
        /// </summary>
        public void HideCapsulePanel()
        {
            if (this.capsuleIndex != -1)
            {
                RectTransform content = this.capsulePanel.Find("Container/Content").GetComponent<RectTransform>();
                // The block layer raised here is removed in the tween's completion callback, so it
                // spans the whole slide-out.
                BlockLayer.Show("BlockLayer2");
                this.capsulePanel.Find("Mask").gameObject.SetActive(false);
                // Stops any running tween on the content, for example a half-finished slide-down
                // from ShowCapsulePanel, before starting this one.
                content.DOKill(false);
                LevelPageManager.Instance.uiController.HideHandClickTip();
                content.DOAnchorPosY(371f, 0.8f, false).OnComplete<Tweener>(delegate {
                    this.capsulePanel.gameObject.SetActive(false);
                    StartCoroutine(LevelPageManager.Instance.uiController.ShowUI(0f));
                    // capsuleIndex comes from OnSelectCapsule and already includes the offset for
                    // senior capsules.
                    this.capsuleChooseSlot.displayIndex = this.capsuleIndex;
                    this.capsule.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(0, delegate {
                        AudioManager.Instance.PlaySoundEffect("Vo/9", 1f, 0f);
                        this.capsule.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(1, delegate {
                            this.capsuleClick.gameObject.SetActive(true);
                            LevelPageManager.Instance.uiController.ShowHandClickTip(this.capsuleClick.position);
                        }, 0f);
                    }, 0f);
                    BlockLayer.Remove(0f);
                }).SetDelay<Tweener>(0.4f);
            }
            else
            {
                BlockLayer.Show("BlockLayer2");
                this.capsulePanel.Find("Mask").gameObject.SetActive(false);
                this.capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOKill(false);
                // 237 is the same resting position ShowFalling2 first slides the content to, so
                // closing without a choice brings the drop button back for another try.
                this.capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOAnchorPosY(237f, 0.4f, false).OnComplete<Tweener>(delegate {
                    BlockLayer.Remove(0f);
                });
            }
        }

        /// <summary>
        /// Runs after the chocolate's melting animation. It swaps the chocolate for the syrup,
        /// shows a particle effect for 1.5 s, and moves the syrup out to its brushing spot. The
        /// microwave then leaves, and the flavored mould and brush tool come in. The block layer
        /// raised in OnMicwaveClick is removed only after the brush tool has arrived and the
        /// progress bar and drag hint are shown.
        /// </summary>
        private IEnumerator MicwaveWorkDone()
        {
            yield return new WaitForSeconds(1f);
            // Hides the same microwave child that OnMicwaveClick activated.
            this.micwave.GetChild(2).gameObject.SetActive(false);
            this.chocolate.gameObject.SetActive(false);
            this.syrup.gameObject.SetActive(true);
            // Sets the door slot back to the display index that OpenDoor uses.
            this.micwaveDoor.displayIndex = 1;
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
            LevelPageManager.Instance.f4Particle.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            LevelPageManager.Instance.f4Particle.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/mould", 1f, 0f);
            this.syrup.transform.DOLocalJump(new Vector3(1.2f, -3f, -2f), 1f, 2, 1f, false).OnComplete<Sequence>(delegate {
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0f);
                this.micwave.transform.DOMoveX(-10f, 1f, false).SetEase<Tweener>(Ease.InBack).OnComplete<Tweener>(delegate {
                    this.micwave.gameObject.SetActive(false);
                    // Both mould halves take the flavor image; OnBrushToolHover later fades each
                    // half's color alpha up to 1 when it is painted.
                    this.mouldLSlot.displayIndex = this.flavorIndex;
                    this.mouldRSlot.displayIndex = this.flavorIndex;
                    this.mould.gameObject.SetActive(true);
                    Vector3 endValue = new Vector3(-4f, this.mould.localPosition.y, this.mould.localPosition.z);
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/mould", 1f, 0f);
                    this.mould.DOLocalJump(endValue, 1f, 2, 1.5f, false).SetEase<Sequence>(Ease.OutBack);
                    this.brushSlot.displayIndex = this.flavorIndex;
                    this.brushTool.gameObject.SetActive(true);
                    // The 1 s delay lets the mould's 1.5 s jump mostly finish before the brush
                    // slides in; OnStart plays the slide sound when the delayed tween actually
                    // begins.
                    this.brushTool.DOAnchorPosX(240f, 1f, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(1f).OnStart<Tweener>(delegate {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0f);
                    }).OnComplete<Tweener>(delegate {
                        AudioManager.Instance.PlaySoundEffect("Vo/7_1", 1f, 0f);
                        this.progress.showProgress("BrushTool");
                        LevelPageManager.Instance.uiController.ShowHandTip(this.brushTool.transform.position, this.syrupCenter.transform.position, 1f);
                        BlockLayer.Remove(0f);
                    });
                });
            });
        }

        /// <summary>
        /// Hides the touch target while the filling animation plays and re-shows it only when more
        /// clicks are needed. Because the counter starts at 3, the first click plays animation 4
        /// and brings up the next-step button leading to ShowFalling2.
        /// </summary>
        public void onBowlClick()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
            this.bowlClick.gameObject.SetActive(false);
            this.bowlClickCount++;
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/cover", 1f, 0f);
            this.filling.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(this.bowlClickCount, delegate {
                AudioManager.Instance.PlaySoundEffect("Vo/awsome", 1f, 0f);
                LevelPageManager.Instance.f7Particle.Play();
                if (this.bowlClickCount == 4)
                {
                    LevelPageManager.Instance.uiController.ShowNextStepBtn(delegate {
                        this.ShowFalling2();
                    });
                }
                else
                {
                    this.bowlClick.gameObject.SetActive(true);
                    LevelPageManager.Instance.uiController.ShowHandClickTip(this.bowlClick.position);
                }
            }, 0f);
        }

        /// <summary>
        /// Called when the dragged bowl reaches the filling's collider. Dragging is disabled and
        /// the collider removed, so the pour runs only once. The bowl snaps to the filling's "pos"
        /// child, then the bowl and the filling play their pour animations. After that the bowl
        /// slides out, the filling re-centers, and the bowl touch target appears for onBowlClick.
        /// </summary>
        public void OnBowlToolHover(CollisionTriggerTool tool)
        {
            BlockLayer.Show("BlockLayer2");
            tool.SetDragEnable(false);
            // Turning off auto-return keeps the drag helper from pulling the bowl back to its
            // start while it is being tweened to the pour position.
            tool.drager.releaseAutoBack = false;
            Vector3 endValue = this.filling.Find("pos").position;
            tool.RemoveCurrentCollider(null, true);
            tool.transform.DOMove(endValue, 0.3f, false).OnComplete<Tweener>(delegate {
                tool.transform.GetChild(0).GetComponent<Bone2D.Armature>().PlayAnimationByIndex(4, null, 0f);
                Bone2D.Armature fillingArmature = this.filling.GetComponent<Bone2D.Armature>();
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/pour", 1f, 0f);
                fillingArmature.PlayAnimationByIndex(0, delegate {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0f);
                    this.bowlTool.DOAnchorPosX(580f, 1f, false).SetEase<Tweener>(Ease.InBack).OnComplete<Tweener>(delegate {
                        this.bowlTool.gameObject.SetActive(false);
                        this.filling.transform.DOLocalMoveX(0f, 0.3f, false).OnComplete<Tweener>(delegate {
                            AudioManager.Instance.PlaySoundEffect("Vo/9", 1f, 0f);
                            fillingArmature.PlayAnimationByIndex(1, delegate {
                                this.bowlClick.gameObject.SetActive(true);
                                LevelPageManager.Instance.uiController.ShowHandClickTip(this.bowlClick.position);
                            }, 0f);
                        });
                        // The block layer is removed once the bowl has left, while the filling is
                        // still re-centering and playing animation 1.
                        BlockLayer.Remove(0f);
                    });
                }, 0f);
            });
        }

        /// <summary>
        /// Alternates between opening and closing the capsule list on each press. ShowFalling2
        /// resets the flag to false, so the first press always opens the list.
        /// </summary>
        public void OnCapsuleDropButtonClick()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
            if (!this.capsuleIsDrop)
            {
                this.ShowCapsulePanel();
                this.capsuleIsDrop = true;
            }
            else
            {
                this.HideCapsulePanel();
                this.capsuleIsDrop = false;
            }
        }

        /// <summary>
        /// Same pattern as onBowlClick: the counter starts at 3, so the first click plays capsule
        /// animation 4 and then offers the next-step button leading to ShowEggs.
        /// </summary>
        public void onCapsuleClick()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
            this.capsuleClick.gameObject.SetActive(false);
            this.capsuleClickCount++;
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/cover", 1f, 0f);
            this.capsule.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(this.capsuleClickCount, delegate {
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
                AudioManager.Instance.PlaySoundEffect("Vo/great", 1f, 0f);
                LevelPageManager.Instance.f7Particle.Play();
                if (this.capsuleClickCount == 4)
                {
                    LevelPageManager.Instance.uiController.ShowNextStepBtn(delegate {
                        this.ShowEggs();
                    });
                }
                else
                {
                    this.capsuleClick.gameObject.SetActive(true);
                    LevelPageManager.Instance.uiController.ShowHandClickTip(this.capsuleClick.position);
                }
            }, 0f);
        }

        /// <summary>
        /// Called when the dragged chocolate tool touches the microwave collider. The tool glides
        /// onto the collider, its chocolate child is re-parented to the collider with local z set
        /// to 0, and the tool object is destroyed. Then the door slot changes and the microwave
        /// slides to x = -2.87 before its touch target appears. The chocolate field must be set
        /// here before OnMicwaveClick runs.
        /// </summary>
        public void OnChocolateHover(CollisionTriggerTool tool)
        {
            tool.SetDragEnable(false);
            tool.drager.releaseAutoBack = false;
            BlockLayer.Show("BlockLayer2");
            this.chocolate = tool.transform.GetChild(0);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl1", 1f, 0.3f);
            tool.transform.DOMove(tool.currentCollider.transform.position, 0.3f, false).OnComplete<Tweener>(delegate {
                // Re-parenting before the Destroy call keeps the chocolate alive, since destroying
                // the tool would also remove its children.
                this.chocolate.SetParent(tool.currentCollider.transform);
                this.chocolate.localPosition = new Vector3(this.chocolate.localPosition.x, this.chocolate.localPosition.y, 0f);
                UnityEngine.Object.Destroy(tool.gameObject);
                this.micwaveDoor.displayIndex = 0;
                this.micwave.DOLocalMoveX(-2.87f, 1f, false).OnComplete<Tweener>(delegate {
                    this.micwaveTouch.gameObject.SetActive(true);
                    LevelPageManager.Instance.uiController.ShowHandClickTip(this.micwaveTouch.position);
                    BlockLayer.Remove(0f);
                });
            });
        }

        /// <summary>
        /// Stops the confirm button's looping pulse, waits 0.8 s, and slides the flavor panel off
        /// to x = -800. After that the microwave jumps in and the door hint is shown. The chocolate
        /// tool slides in after a further 1 s delay, and the block layer is removed when that
        /// tool's tween starts, not when it ends.
        /// </summary>
        public void OnConfrimButtonClick()
        {
            this.confirmButton.transform.DOKill(false);
            RectTransform container = this.flavorPanel.Find("Container").GetComponent<RectTransform>();
            BlockLayer.Show("BlockLayer2");
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.8f);
            container.DOAnchorPosX(-800f, 0.4f, false).SetEase<Tweener>(Ease.InBack).SetDelay<Tweener>(0.8f).OnComplete<Tweener>(delegate {
                this.flavorPanel.gameObject.SetActive(false);
                this.micwave.gameObject.SetActive(true);
                this.chocolateTool.gameObject.SetActive(true);
                Vector3 endValue = new Vector3(-3.77f, this.micwave.localPosition.y, this.micwave.localPosition.z);
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/ovenin", 1f, 0f);
                this.micwave.DOLocalJump(endValue, 1f, 2, 1.5f, false).SetEase<Sequence>(Ease.OutBack).SetDelay<Sequence>(0f).OnComplete<Sequence>(delegate {
                    AudioManager.Instance.PlaySoundEffect("Vo/6", 1f, 0f);
                    LevelPageManager.Instance.uiController.ShowHandClickTip(this.doorTouch.position);
                });
                this.chocolateTool.DOAnchorPosX(188f, 0.75f, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(1f).OnStart<Tweener>(delegate {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0.2f);
                    BlockLayer.Remove(0f);
                });
            });
        }

        /// <summary>
        /// Sends the capsule off to the left, gives all three egg slots the flavor image, slides
        /// the eggs to the center and shows the egg touch target for OnEggsClick.
        /// </summary>
        private void ShowEggs()
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0f);
            this.capsule.transform.DOLocalMoveX(-9.69f, 1f, false).SetEase<Tweener>(Ease.InBack).OnComplete<Tweener>(delegate {
                this.capsule.gameObject.SetActive(false);
                this.eggsSlot1.displayIndex = this.flavorIndex;
                this.eggsSlot2.displayIndex = this.flavorIndex;
                this.eggsSlot3.displayIndex = this.flavorIndex;
                this.eggs.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/egg", 1f, 0f);
                this.eggs.transform.DOLocalMoveX(0f, 1f, false).SetEase<Tweener>(Ease.OutBack).OnComplete<Tweener>(delegate {
                    AudioManager.Instance.PlaySoundEffect("Vo/12", 1f, 0f);
                    this.eggsClick.gameObject.SetActive(true);
                    LevelPageManager.Instance.uiController.ShowHandClickTip(this.eggsClick.position);
                });
            });
        }

        /// <summary>
        /// Plays egg animations 2 and then 1 with the particle effect on, then opens the decoration
        /// stage.
        /// </summary>
        public void OnEggsClick()
        {
            LevelPageManager.Instance.uiController.HideHandClickTip();
            this.eggsClick.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/magic", 1f, 0f);
            LevelPageManager.Instance.f6Particle.gameObject.SetActive(true);
            this.eggs.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(2, delegate {
                this.eggs.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(1, delegate {
                    LevelPageManager.Instance.f6Particle.gameObject.SetActive(false);
                    this.ShowDecoraPanel();
                }, 0f);
            }, 0f);
        }

        public void ShowDecoraPanel()
        {
            StartCoroutine(this.DecoraAnimate());
        }

        /// <summary>
        /// Started from the next-step button after either mould half is chosen. The mould slides
        /// out, and the filling and bowl slots take the flavor image. The filling then slides in
        /// and the bowl tool follows 0.4 s later, ending with a drag hint from the bowl to the
        /// filling's "pos" point that OnBowlToolHover also targets.
        /// </summary>
        private void ShowFalling()
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/move2", 1f, 0f);
            this.mould.DOLocalMoveX(-10f, 1f, false).SetEase<Tweener>(Ease.InBack).OnComplete<Tweener>(delegate {
                this.mould.gameObject.SetActive(false);
                this.fillingSlot1.displayIndex = this.flavorIndex;
                this.fillingSlot2.displayIndex = this.flavorIndex;
                this.bowlSlot1.displayIndex = this.flavorIndex;
                this.bowlSlot2.displayIndex = this.flavorIndex;
                this.filling.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/egg", 1f, 0f);
                this.filling.transform.DOLocalMoveX(-1.18f, 1f, false).SetEase<Tweener>(Ease.OutBack);
                this.bowlTool.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0f);
                this.bowlTool.DOAnchorPosX(157f, 1f, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.4f).OnComplete<Tweener>(delegate {
                    AudioManager.Instance.PlaySoundEffect("Vo/8", 1f, 0f);
                    LevelPageManager.Instance.uiController.ShowHandTip(this.bowlTool.transform.position, this.filling.Find("pos").position, 1f);
                });
            });
        }

        /// <summary>
        /// Started after the bowl stage. The filling slides out and the flavored capsule jumps into
        /// place. Then the capsule panel opens with its content tweened to 237 after 0.4 s and a
        /// click hint on its DropButton. capsuleIsDrop is reset here so the first press of the drop
        /// button opens the list.
        /// </summary>
        private void ShowFalling2()
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0f);
            this.filling.transform.DOLocalMoveX(-6f, 1f, false).SetEase<Tweener>(Ease.InBack).OnComplete<Tweener>(delegate {
                this.filling.gameObject.SetActive(false);
                this.capsule.gameObject.SetActive(true);
                this.capsuleSlot.displayIndex = this.flavorIndex;
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/egg", 1f, 0f);
                this.capsule.transform.DOLocalJump(new Vector3(-3.65f, -5.5f, 0f), 1f, 2, 1.5f, false).OnComplete<Sequence>(delegate {
                    this.capsulePanel.gameObject.SetActive(true);
                    RectTransform content = this.capsulePanel.Find("Container/Content").GetComponent<RectTransform>();
                    StartCoroutine(LevelPageManager.Instance.uiController.HideUI(0f));
                    content.DOAnchorPosY(237f, 0.4f, false).OnComplete<Tweener>(delegate {
                        LevelPageManager.Instance.uiController.ShowHandClickTip(content.Find("DropButton").transform.position);
                    }).SetDelay<Tweener>(0.4f);
                    this.capsuleIsDrop = false;
                }).SetEase<Sequence>(Ease.OutBack).SetDelay<Sequence>(0.3f);
            });
        }

        /// <summary>
        /// Handles both halves of the brushing loop. A brush that is not yet dipped and touches a
        /// "syrup" collider is dipped. A dipped brush that touches a collider whose name contains
        /// "_" paints one mould half. brushDiped changes only inside animation callbacks, so each
        /// call sees its starting value and at most one branch runs.
        /// </summary>
        public void OnBrushToolHover(CollisionTriggerTool tool)
        {
            LevelPageManager.Instance.uiController.HideHandTip();
            if (tool.currentCollider.name.Contains("syrup") && !this.brushDiped)
            {
                BlockLayer.Show("BlockLayer2");
                tool.SetDragEnable(false);
                tool.drager.releaseAutoBack = false;
                // A relative move by the collider's position minus the drag trigger point's
                // position brings the trigger point onto the collider; the extra 0.1 raises it
                // slightly above the syrup.
                Vector3 destination = tool.currentCollider.transform.position - tool.drager.triggerPos.position;
                destination.y += 0.1f;
                destination.z = tool.transform.position.z;
                // The syrup collider is disabled after each dip, so it will not fire this branch
                // again.
                tool.currentCollider.enabled = false;
                tool.transform.DOMove(destination, 0.3f, false).SetRelative<Tweener>(true).OnComplete<Tweener>(delegate {
                    this.brushCount++;
                    // brushCount picks the syrup animation: the first dip plays 1 and the second
                    // plays 2.
                    this.syrup.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(this.brushCount, null, 0f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/brush", 1f, 0f);
                    tool.transform.GetChild(0).GetComponent<Bone2D.Armature>().PlayAnimationByIndex(1, delegate {
                        this.brushDiped = true;
                        tool.drager.releaseAutoBack = true;
                        tool.SetDragEnable(true);
                        // After dipping, the hint shown when the brush returns points at the mould
                        // instead of the syrup.
                        tool.drager.OnTweenOverAction -= this.ShowSyrupTip;
                        tool.drager.OnTweenOverAction += this.ShowMouldTip;
                        tool.drager.BackPosition();
                        BlockLayer.Remove(0f);
                    }, 0f);
                });
            }
            if (tool.currentCollider.name.Contains("_") && this.brushDiped)
            {
                BlockLayer.Show("BlockLayer2");
                tool.drager.releaseAutoBack = false;
                tool.SetDragEnable(false);
                Vector3 destination = tool.currentCollider.transform.position - tool.drager.triggerPos.position;
                destination.z = tool.transform.position.z;
                tool.transform.DOMove(destination, 0.3f, false).SetRelative<Tweener>(true).OnComplete<Tweener>(delegate {
                    // The collider name decides the half: any name containing "R" fades the right
                    // slot, and every other "_" collider fades the left one. Removing the collider
                    // stops the same half from being painted twice.
                    if (tool.currentCollider.name.Contains("R"))
                    {
                        DOTween.ToAlpha(() => this.mouldRSlot.color, x => this.mouldRSlot.color = x, 1f, 1f);
                        tool.RemoveCurrentCollider(null, true);
                    }
                    else
                    {
                        DOTween.ToAlpha(() => this.mouldLSlot.color, x => this.mouldLSlot.color = x, 1f, 1f);
                        tool.RemoveCurrentCollider(null, true);
                    }
                    AudioManager.Instance.PlaySoundEffect("Sounds/Effect/brush", 1f, 0f);
                    // brushCount was raised by the dip, so the first painted half sets 0.5 and the
                    // second sets 1.0.
                    this.progress.setProgress("BrushTool", this.brushCount * 0.5f);
                    tool.transform.GetChild(0).GetComponent<Bone2D.Armature>().PlayAnimationByIndex(3, delegate {
                        this.brushDiped = false;
                        tool.transform.GetChild(0).GetComponent<Bone2D.Armature>().PlayAnimationByIndex(0, null, 0f);
                        tool.drager.OnTweenOverAction -= this.ShowMouldTip;
                        // On the second painted half, the brush returns without drag re-enabled
                        // and the syrup tip is not re-attached. The handler added next clears the
                        // stage once the return tween finishes: it hides the progress bar, slides
                        // out brush and syrup, moves the mould to center, and shows the mould
                        // touch target.
                        if (this.brushCount == 2)
                        {
                            tool.drager.BackPosition();
                            tool.drager.OnTweenOverAction += obj => {
                                this.progress.hideProgress();
                                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/bowl", 1f, 0f);
                                this.brushTool.DOAnchorPosX(540f, 1f, false).OnComplete<Tweener>(delegate {
                                    this.brushTool.gameObject.SetActive(false);
                                });
                                this.syrup.transform.DOLocalMoveX(5f, 1f, false).OnComplete<Tweener>(delegate {
                                    this.syrup.gameObject.SetActive(false);
                                });
                                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/mould1", 1f, 0f);
                                this.mould.DOLocalMoveX(-2.56f, 1f, false).OnComplete<Tweener>(delegate {
                                    this.mould.DOLocalMoveY(-6f, 1f, false).OnComplete<Tweener>(delegate {
                                        this.mouldClick.gameObject.SetActive(true);
                                        LevelPageManager.Instance.uiController.ShowHandClickTip(this.mouldClick.position);
                                        BlockLayer.Remove(0f);
                                    });
                                });
                            };
                        }
                        else
                        {
                            // Otherwise the brush is handed back to the player, and the syrup hint
                            // is shown again when it returns, prompting the second dip.
                            tool.SetDragEnable(true);
                            tool.drager.releaseAutoBack = true;
                            tool.drager.OnTweenOverAction += this.ShowSyrupTip;
                            tool.drager.BackPosition();
                            BlockLayer.Remove(0f);
                        }
                    }, 0f);
                });
            }
        }

        /// <summary>
        /// On the first call, the board and decoration armature are shown and the board slides to x
        /// = 0 before the chosen category appears. Later calls switch categories right away through
        /// ShowDecora.
        /// </summary>
        public void OnDecoraBtnClick(int index)
        {
            if (!this.bord.gameObject.activeSelf)
            {
                AudioManager.Instance.PlaySoundEffect("Vo/12_1", 1f, 0f);
                this.decorationArmature.gameObject.SetActive(true);
                this.bord.gameObject.SetActive(true);
                this.bord.DOAnchorPosX(0f, 0.4f, false).SetEase<Tweener>(Ease.Linear).OnComplete<Tweener>(delegate {
                    this.ShowDecora(index);
                });
            }
            else
            {
                this.ShowDecora(index);
            }
        }

        /// <summary>
        /// Starts the microwave and chocolate animations and shows the same microwave child that
        /// OpenDoor hid. The chocolate animation's completion starts MicwaveWorkDone, which removes
        /// the block layer raised here. It relies on OnChocolateHover having set the chocolate
        /// field.
        /// </summary>
        public void OnMicwaveClick()
        {
            BlockLayer.Show("BlockLayer2");
            this.micwaveTouch.gameObject.SetActive(false);
            this.micwave.GetChild(2).gameObject.SetActive(true);
            LevelPageManager.Instance.uiController.HideHandClickTip();
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/ovenwork", 1f, 0.3f);
            this.micwave.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(2, null, 0f);
            this.chocolate.GetComponent<Bone2D.Armature>().PlayAnimationByIndex(2, delegate {
                StartCoroutine(this.MicwaveWorkDone());
            }, 0f);
        }

        /// <summary>
        /// Slides the mould body away, hides the "slots/mould" child, and raises mouldMain while it
        /// scales to 1.8. It then shows the choice tip and both half touch targets, which lead to
        /// OnMouldLClick and OnMouldRClick.
        /// </summary>
        public void OnMouldClick()
        {
            this.mouldClick.gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.HideHandClickTip();
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/move2", 1f, 0f);
            this.mouldBody.DOLocalMoveX(-6f, 1f, false).SetEase<Tweener>(Ease.InBack).OnComplete<Tweener>(delegate {
                this.mould.Find("slots/mould").gameObject.SetActive(false);
                this.mouldMain.DOLocalMoveY(2.16f, 1f, false);
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/egg2", 1f, 0f);
                LevelPageManager.Instance.f5Particle.Play();
                AudioManager.Instance.PlaySoundEffect("Vo/2", 1f, 0f);
                this.mouldMain.DOScale(Vector3.one * 1.8f, 1f).OnComplete<Tweener>(delegate {
                    this.chooseTip.gameObject.SetActive(true);
                    this.mouldLClick.gameObject.SetActive(true);
                    this.mouldRClick.gameObject.SetActive(true);
                });
            });
        }

        /// <summary>
        /// Hides the choice tip and both targets and offers the next-step button; OnMouldRClick
        /// does the same, so either half leads to ShowFalling.
        /// </summary>
        public void OnMouldLClick()
        {
            this.chooseTip.gameObject.SetActive(false);
            this.mouldLClick.gameObject.SetActive(false);
            this.mouldRClick.gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.ShowNextStepBtn(() => this.ShowFalling());
        }

        public void OnMouldRClick()
        {
            this.chooseTip.gameObject.SetActive(false);
            this.mouldLClick.gameObject.SetActive(false);
            this.mouldRClick.gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.ShowNextStepBtn(() => this.ShowFalling());
        }

        /// <summary>
        /// Builds the capsule index from the clicked object's name. The number after its first 14
        /// characters is parsed and reduced by one, and names containing "senior" are moved 24
        /// higher: a trailing 5 gives index 4, or 28 for a senior capsule. A name whose text from
        /// position 14 on is not a number makes int.Parse throw a FormatException.
        /// </summary>
        public void OnSelectCapsule(GameObject go)
        {
            this.capsuleIndex = int.Parse(go.name.Substring(14)) - 1;
            if (go.name.Contains("senior"))
            {
                this.capsuleIndex += 24;
            }
            PlayerPrefs.SetInt("DiyCapsuleKeep", this.capsuleIndex);
            this.selectCapsuleImage.sprite = go.GetComponent<Image>().sprite;
            this.selectCapsuleImage.transform.GetComponent<UITouchScale>().Anim();
            // Sets the second sibling of the selected image's parent to white; DellyAnim then
            // animates that same object 0.2 s later.
            this.selectCapsuleImage.transform.parent.GetChild(1).GetComponent<Image>().color = Color.white;
            StartCoroutine(this.DellyAnim());
        }

        /// <summary>
        /// Opens the microwave for the chocolate. It hides the door target and the microwave child,
        /// sets the door slot, and enables dragging on the chocolate tool. The drag hint points
        /// from the tool to the door spot, where OnChocolateHover takes over.
        /// </summary>
        public void OpenDoor()
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Effect/ovenopen", 1f, 0f);
            this.doorTouch.gameObject.SetActive(false);
            LevelPageManager.Instance.uiController.HideHandClickTip();
            this.micwave.GetChild(2).gameObject.SetActive(false);
            this.micwaveDoor.displayIndex = 1;
            this.chocolateTool.GetComponent<UGUIDrag>().enabled = true;
            LevelPageManager.Instance.uiController.ShowHandTip(this.chocolateTool.position, this.doorTouch.position, 0.5f);
        }

        /// <summary>
        /// Applies one decoration and records it in PlayerPrefs. The index is the number after the
        /// object's first 9 characters, and the parent's name decides the category: "hat", "tag",
        /// or otherwise the wrapping. The level-complete button appears only after each of the
        /// three categories has had at least one pick.
        /// </summary>
        public void SelectDecora(GameObject go)
        {
            LevelPageManager.Instance.RandomSuprise();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
            LevelPageManager.Instance.f7Particle.Play();
            int index = int.Parse(go.name.Substring(9));
            if (go.transform.parent.name.Contains("hat"))
            {
                PlayerPrefs.SetInt("DiyHatKeep", index);
                this.hated = true;
                // All three hat slots are cleared first so that only one hat shows. Indices 1–10
                // map to tire1 as 0–9, 11–17 map to tire11 as 0–6, and anything from 18 maps to
                // tire21 starting at 0; 14, for example, sets tire11 to 3.
                this.tire1Slot.displayIndex = -1;
                this.tire11Slot.displayIndex = -1;
                this.tire21Slot.displayIndex = -1;
                if (index <= 10)
                {
                    this.tire1Slot.displayIndex = index - 1;
                }
                else if ((index >= 11) && (index <= 17))
                {
                    this.tire11Slot.displayIndex = index - 11;
                }
                else
                {
                    this.tire21Slot.displayIndex = index - 18;
                }
            }
            else if (go.transform.parent.name.Contains("tag"))
            {
                PlayerPrefs.SetInt("DiyTagKeep", index);
                this.taged = true;
                // Tags work the same way over two slots: 1–10 map to pendant6 as 0–9, and 11 or
                // more map to pendant19 starting at 0.
                this.pendant6Slot.displayIndex = -1;
                this.pendant19Slot.displayIndex = -1;
                if (index <= 10)
                {
                    this.pendant6Slot.displayIndex = index - 1;
                }
                else
                {
                    this.pendant19Slot.displayIndex = index - 11;
                }
            }
            else
            {
                PlayerPrefs.SetInt("DiyWrapKeep", index);
                // Only the first wrap choice swaps the plain eggs for the packing armature; later
                // choices only change the slot images and replay the three wrap animations.
                if (!this.wraped)
                {
                    this.eggs.gameObject.SetActive(false);
                    this.packingEggs.gameObject.SetActive(true);
                }
                this.wraped = true;
                this.eggSlot.displayIndex = index - 1;
                this.wrapSlot.displayIndex = index - 1;
                this.packingEggs.PlayAnimationByIndex(0, delegate {
                    this.packingEggs.PlayAnimationByIndex(1, delegate {
                        this.packingEggs.PlayAnimationByIndex(2, null, 0f);
                    }, 0f);
                }, 0f);
            }
            if ((this.hated && this.taged) && this.wraped)
            {
                LevelPageManager.Instance.uiController.ShowNextStepBtn(delegate {
                    LevelPageManager.Instance.SetLevelComplete();
                });
            }
        }

        /// <summary>
        /// Shows one decoration list at a time. Any list already in decoraContent is hidden and
        /// moved back under decoraPanel, and then the chosen list is placed at x = -3200 and slides
        /// to x = -1600 after 0.3 s.
        /// </summary>
        private void ShowDecora(int index)
        {
            if (this.decoraContent.childCount != 0)
            {
                this.decoraContent.GetChild(0).gameObject.SetActive(false);
                this.decoraContent.GetChild(0).SetParent(this.decoraPanel);
            }
            this.decorations[index].transform.SetParent(this.decoraContent);
            this.decorations[index].gameObject.SetActive(true);
            this.decorations[index].anchoredPosition = new Vector2(-3200f, 32f);
            this.decorations[index].DOKill(false);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1.3f);
            this.decorations[index].DOAnchorPosX(-1600f, 1f, false).SetEase<Tweener>(Ease.InOutSine).SetDelay<Tweener>(0.3f);
        }

        /// <summary>
        /// Attached to the brush drager after a dip, so the hint after the brush returns points
        /// from the brush to the mould.
        /// </summary>
        private void ShowMouldTip(UGUIDrag drag)
        {
            LevelPageManager.Instance.uiController.ShowHandTip(this.brushTool.transform.position, this.mouldClick.transform.position, 1f);
        }

        /// <summary>
        /// Pulls the capsule list down to y = -370 and resets both scroll contents to x = -1110.
        /// Once the pull-down ends, both contents slide to x = -250; the Surprise list waits 0.3 s
        /// and the Normal list starts right away. The mask shown here is hidden again in
        /// HideCapsulePanel.
        /// </summary>
        public void ShowCapsulePanel()
        {
            BlockLayer.Show("BlockLayer2");
            this.capsulePanel.Find("Mask").gameObject.SetActive(true);
            this.capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOKill(false);
            RectTransform target = this.capsulePanel.Find("Container/Content/Surprise/Viewport/Content").GetComponent<RectTransform>();
            target.anchoredPosition = new Vector2(-1110f, -25f);
            RectTransform normals = this.capsulePanel.Find("Container/Content/Normal/Viewport/Content").GetComponent<RectTransform>();
            normals.anchoredPosition = new Vector2(-1110f, -25f);
            AudioManager.Instance.PlaySoundEffect("Vo/11", 1f, 0f);
            this.capsulePanel.Find("Container/Content").GetComponent<RectTransform>().DOAnchorPosY(-370f, 0.4f, false).OnComplete<Tweener>(delegate {
                target.DOKill(false);
                AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1.3f);
                target.DOAnchorPosX(-250f, 1f, false).SetEase<Tweener>(Ease.InOutSine).SetDelay<Tweener>(0.3f);
                normals.DOKill(false);
                AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1.3f);
                normals.DOAnchorPosX(-250f, 1f, false).SetEase<Tweener>(Ease.InOutSine);
                BlockLayer.Remove(0f);
            });
        }

        /// <summary>
        /// Attached to the brush drager before a dip, so the hint points from the brush back to the
        /// syrup.
        /// </summary>
        private void ShowSyrupTip(UGUIDrag drag)
        {
            LevelPageManager.Instance.uiController.ShowHandTip(this.brushTool.transform.position, this.syrupCenter.transform.position, 1f);
        }

        /// <summary>
        /// Entry point of the level: starts the looping background music, then opens the flavor
        /// panel.
        /// </summary>
        public void StartGame()
        {
            AudioManager.Instance.PlayBgMusic(this.bgm, true);
            this.ShowFlavorPanel();
        }

        /// <summary>
        /// Resets the flavor container to x = -800 and slides it in after 0.8 s. It then scrolls
        /// the shelf content to y = 0 and removes the block layer once that scroll ends.
        /// </summary>
        public void ShowFlavorPanel()
        {
            RectTransform container = this.flavorPanel.Find("Container").GetComponent<RectTransform>();
            container.anchoredPosition = new Vector2(-800f, 0f);
            this.flavorPanel.gameObject.SetActive(true);
            BlockLayer.Show("BlockLayer2");
            container.DOAnchorPosX(0f, 0.4f, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.8f).OnComplete<Tweener>(delegate {
                AudioManager.Instance.PlaySoundEffect("Vo/3", 1f, 0f);
                RectTransform flavorShelf = container.Find("ShelfView").GetComponent<RectTransform>();
                RectTransform content = container.Find("ShelfView/Viewport/Content").GetComponent<RectTransform>();
                AudioManager.Instance.PlaySoundEffect("Sounds/Effect/choosecandy", 1f, 0f);
                content.DOAnchorPosY(0f, 0.75f, false).SetEase<Tweener>(Ease.InOutSine).SetDelay<Tweener>(0.4f).OnComplete<Tweener>(delegate {
                    BlockLayer.Remove(0f);
                });
            });
        }

        /// <summary>
        /// Waits two seconds and then runs ShowEggs.
        /// </summary>
        private IEnumerator Test()
        {
            yield return new WaitForSeconds(2f);
            this.ShowEggs();
        }

        /// <summary>
        /// Copies the flavor index into the chocolate and syrup slots straight away; later stages
        /// read flavorIndex for their own slots. The confirm button starts its looping 0.86 pulse
        /// only while its scale is exactly zero, so picking again does not stack extra loops;
        /// OnConfrimButtonClick kills that loop.
        /// </summary>
        public void SelectFlavor(int index)
        {
            this.flavorIndex = index;
            this.chocolate1Slot.displayIndex = index;
            this.chocolate2Slot.displayIndex = index;
            this.syrup1Slot.displayIndex = index;
            this.syrup2Slot.displayIndex = index;
            if (this.confirmButton.transform.localScale == Vector3.zero)
            {
                this.confirmButton.target.localScale = Vector3.one;
                this.confirmButton.transform.DOScale(Vector3.one * 0.86f, 1f).SetEase<Tweener>(Ease.Linear).SetLoops<Tweener>(-1, LoopType.Yoyo);
            }
        }
    }
}
