/*
 * Drives one tappable egg in the share scene. Taps on its UITouchScale are re-raised through
 * onClick with the egg itself, and Crack advances the egg one step toward revealing a toy. A
 * normal egg steps through its armature crack animations and then a crack-to-toy animation. A DIY
 * egg drops its hat, then its tag, fades its wrapping, and finally reveals a toy either directly
 * or through a spelling popup. During each step the toucher is disabled and re-enabled from the
 * animation's completion callback, so taps cannot overlap. ResetData picks random styles and
 * applies the stored DIY choices, then RecoveryData returns the egg to its untouched state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Level3;

public class ShareEgg : MonoBehaviour
{
    /// <summary>
    /// Armature animation indices. crackAnimIndexs is played in order, one entry per tap, before
    /// crackToToyAnimIndex.
    /// </summary>
    public int standbyAnimIndex;
    public int leftRollAnimIndex = 1;
    public int rightRollAnimIndex = 2;
    public int[] crackAnimIndexs = new int[] {
         4,5,6,7,8
    };
    public int crackToToyAnimIndex = 10;
    public int toyStandbyAnimIndex = 12;

    /// <summary>
    /// Slots whose display index ResetData randomizes. Either may be left null to skip it.
    /// </summary>
    public Bone2D.Slot eggStyleSlot;
    public Bone2D.Slot toyStyleSlot;

    /// <summary>
    /// Selects the DIY reveal sequence in Crack and the PlayerPrefs-driven decoration in ResetData.
    /// </summary>
    public bool isDiyEgg;

    [HideInInspector]
    public UITouchScale toucher;
    /// <summary>
    /// Armature on the first child, found in Awake.
    /// </summary>
    Bone2D.Armature mainArmature;

    /// <summary>
    /// Taps taken so far. It indexes crackAnimIndexs for normal eggs and selects the step for DIY
    /// eggs, and RecoveryData resets it to zero.
    /// </summary>
    int crackDegree;
    [HideInInspector]
    public Transform originParent;
    [HideInInspector]
    public bool isComplete;
    [HideInInspector]
    public Vector3 originChildScale;

    /// <summary>
    /// Decoration transforms chosen in ResetData from the saved hat and tag indices. DIY steps 1
    /// and 2 animate them, so ResetData must run before those taps.
    /// </summary>
    Transform hatTransform;
    Transform tagTransform;

    [HideInInspector]
    public ShareEggClickEvent onClick = new ShareEggClickEvent();

    /// <summary>
    /// Needs a UITouchScale on this object and an Armature on its first child.
    /// </summary>
    private void Awake()
    {
        toucher = GetComponent<UITouchScale>();
        toucher.onTouchClick.AddListener(OnClick);
        mainArmature = transform.GetChild(0).GetComponent<Bone2D.Armature>();
        originParent = transform.parent;
        originChildScale = transform.GetChild(0).localScale;
    }

    public void Standby()
    {
        mainArmature.PlayAnimationByIndex(standbyAnimIndex);
    }

    public void RollToLeft()
    {
        mainArmature.PlayAnimationByIndex(leftRollAnimIndex);
    }

    public void RollToRight()
    {
        mainArmature.PlayAnimationByIndex(rightRollAnimIndex);
    }

    /// <summary>
    /// Once the egg is complete, returns false and only turns the toucher's animation on. Otherwise
    /// it advances one step and returns true.
    /// </summary>
    public bool Crack()
    {

        if (isComplete)
        {
            toucher.animable = true;
            return false;
        }

        if (isDiyEgg)
        {
            // Incremented before the switch, so the first tap is case 1.
            crackDegree++;
            toucher.enabled = false;
            switch (crackDegree)
            {
                case 1:
                    LevelPageManager.Instance.clickParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack1");
                    // Shakes the hat, then moves it to world y -7.68 and hides it. The toucher
                    // comes back only when the drop finishes.
                    hatTransform.DOShakeRotation(0.3f, 30, 20, 30f, true).OnComplete(() =>
                    {
                        hatTransform.DOMoveY(-7.68f, 0.5f).OnComplete(() =>
                        {
                            hatTransform.gameObject.SetActive(false);
                            toucher.enabled = true;
                        });
                    });
                    break;
                case 2:
                    LevelPageManager.Instance.clickParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack2");
                    tagTransform.DOShakeRotation(0.3f, 30, 20, 30f, true).OnComplete(() =>
                    {
                        tagTransform.DOMoveY(-7.68f, 0.5f).OnComplete(() =>
                        {
                            tagTransform.gameObject.SetActive(false);
                            toucher.enabled = true;
                        });
                    });
                    break;
                case 3:
                    LevelPageManager.Instance.clickParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack3");
                    // The third tap fades the wrapping image, then deactivates it.
                    transform.Find("toyegg/slots/eggs_1/diyegg").GetComponent<Image>().DOFade(0, 0.5f).OnComplete(()=>
                    {
                        transform.Find("toyegg/slots/eggs_1/diyegg").gameObject.SetActive(false);
                        toucher.enabled = true;
                    });
                    break;
                default:
                    // On the fourth and later taps, saved capsule indices below 24 reveal the toy
                    // directly. All other indices go through a spelling popup.
                    int index = PlayerPrefs.GetInt("DiyCapsuleKeep");
                    if(index < 24)
                    {
                        LevelPageManager.Instance.RandomSuprise();
                        LevelPageManager.Instance.clickParticle.Play();
                        // The toy fades in after a 0.2-second delay while the capsule fades out.
                        transform.Find("toyegg/slots/eggs_1/toy").GetComponent<Image>().DOFade(1, 0.5f).SetDelay(0.2f);
                        transform.Find("toyegg/slots/eggs_1/capsule").GetComponent<Image>().DOFade(0, 0.5f).OnComplete(() =>
                        {
                            // Integer Range(0, 2) yields 0 or 1. A 1 spins the egg two full turns
                            // from its current angle; a 0 pops it to double scale with an
                            // overshoot and back.
                            int ran = Random.Range(0, 2);
                            if (ran == 1)
                            {
                                transform.DORotate(new Vector3(0, 0, 720), 0.7f).SetRelative().OnComplete(() =>
                                {
                                    AudioManager.Instance.PlaySoundEffect("Vo/great");
                                    transform.Find("toyegg/slots/eggs_1/capsule").gameObject.SetActive(false);
                                    toucher.enabled = true;
                                });
                            }
                            else
                            {
                                var tempScale = transform.localScale;
                                transform.DOScale(tempScale * 2, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
                                {
                                    transform.DOScale(tempScale, 0.3f).SetDelay(0.2f).OnComplete(() =>
                                    {
                                        AudioManager.Instance.PlaySoundEffect("Vo/great");
                                        transform.Find("toyegg/slots/eggs_1/capsule").gameObject.SetActive(false);
                                        toucher.enabled = true;
                                    });
                                });
                            }                          

                        });                        
                        AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack5");
                        // Marked complete as soon as the reveal starts, before its tweens finish.
                        isComplete = true;
                    }
                    else
                    {
                        // The popup name is built from the capsule index minus 23, so index 24
                        // opens SpellingToy1Popup; the toy node is passed to it.
                        SpellingToyPopup spellingToyPopup = BasePopUp.Show<SpellingToyPopup>("SpellingToy" + (index - 23).ToString() + "Popup", transform.Find("toyegg/slots/eggs_1/toy"));
                        // On success, the returned toy is placed under the toy node at (0, -70)
                        // and half scale. The capsule reveal then runs as in the direct branch.
                        spellingToyPopup.onFinish.AddListener((toy) =>
                        {
                            LevelPageManager.Instance.RandomSuprise();
                            toy.SetParent(transform.Find("toyegg/slots/eggs_1/toy"));
                            toy.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -70, 0);
                            toy.transform.localScale = Vector3.one * 0.5f;
                            transform.Find("toyegg/slots/eggs_1/capsule").GetComponent<Image>().DOFade(0, 0.5f).OnComplete(() =>
                            {
                                int ran = Random.Range(0, 2);
                                if (ran == 1)
                                {
                                    transform.DORotate(new Vector3(0, 0, 720), 0.7f).SetRelative().OnComplete(() =>
                                    {
                                        AudioManager.Instance.PlaySoundEffect("Vo/surprise");
                                        transform.Find("toyegg/slots/eggs_1/capsule").gameObject.SetActive(false);
                                        toucher.enabled = true;
                                    });
                                }
                                else
                                {
                                    var tempScale = transform.localScale;
                                    transform.DOScale(tempScale * 2, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
                                    {
                                        AudioManager.Instance.PlaySoundEffect("Vo/surprise");
                                        transform.DOScale(tempScale, 0.3f).SetDelay(0.2f).OnComplete(() =>
                                        {
                                            transform.Find("toyegg/slots/eggs_1/capsule").gameObject.SetActive(false);
                                            toucher.enabled = true;
                                        });
                                    });
                                }                              
                            });
                            AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack5");
                            isComplete = true;
                        });
                        // If the popup ends unfinished, only the toucher is restored. crackDegree
                        // stays past 3, so the next tap opens the popup again.
                        spellingToyPopup.notFinish.AddListener((toy) =>
                        {
                            toucher.enabled = true;
                        });
                    }
                    break;
            }
            return true;
        }
        // For a normal egg, each tap plays the next crack animation while crackDegree is below the
        // array length. With five entries, taps 1 to 5 play indices 4 to 8.
        LevelPageManager.Instance.clickParticle.Play();
        if (crackDegree < crackAnimIndexs.Length)
        {
            toucher.enabled = false;
            mainArmature.PlayAnimationByIndex(crackAnimIndexs[crackDegree], () =>
            {
                toucher.enabled = true;
            });
            // The sound name uses crackDegree before it is incremented.
            AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack" + crackDegree);
            crackDegree++;
        }
        else
        {
            // Once every crack animation has played, the next tap plays crack-to-toy and completes
            // the egg.
            toucher.enabled = false;
            mainArmature.PlayAnimationByIndex(crackToToyAnimIndex, () =>
            {
                LevelPageManager.Instance.RandomSuprise();
                int ran = Random.Range(0, 2);
                if (ran == 1)
                {
                    transform.DORotate(new Vector3(0, 0, 720), 0.7f).SetRelative().OnComplete(() =>
                    {
                        toucher.enabled = true;
                    });
                }
                else
                {
                    var tempScale = transform.localScale;
                    transform.DOScale(tempScale * 2, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        transform.DOScale(tempScale, 0.3f).SetDelay(0.2f).OnComplete(() =>
                        {
                            toucher.enabled = true;
                        });
                    });
                }
                // This is started in the same callback as the spin or pop, so the toy standby
                // animation runs during that tween.
                mainArmature.PlayAnimationByIndex(toyStandbyAnimIndex);
            });
            AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack5");
            isComplete = true;
        }
        return true;
    }

    /// <summary>
    /// Randomizes the styles and applies the saved DIY choices, then calls RecoveryData to reset
    /// transform and tap state.
    /// </summary>
    public void ResetData()
    {
        if (eggStyleSlot != null)
        {
            eggStyleSlot.displayIndex = Random.Range(0, eggStyleSlot.transform.childCount);
        }
        if (toyStyleSlot != null)
        {
            int r = Random.Range(0, toyStyleSlot.transform.childCount);
            // Values 8 and 18 are remapped to 9, so those two displays are never picked and 9 is
            // three times as likely as any other.
            if (r == 8 || r == 18) r = 9;
            toyStyleSlot.displayIndex = r;
        }

        if (isDiyEgg)
        {
            // The saved hat index picks one of three slots: 1 to 10 use tire_1 at hatIndex - 1,
            // and 11 to 17 use tire_11 at hatIndex - 11. Anything higher uses tire_21 at hatIndex
            // - 18; for example, 14 gives child 3 of tire_11.
            int hatIndex = PlayerPrefs.GetInt("DiyHatKeep");
            if (hatIndex <= 10)
            {
                transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/tire_1").GetComponent<Bone2D.Slot>().displayIndex = hatIndex - 1;
                hatTransform = transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/tire_1").GetChild(hatIndex - 1);
            }
            else if (hatIndex >= 11 && hatIndex <= 17)
            {
                transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/tire_11").GetComponent<Bone2D.Slot>().displayIndex = hatIndex - 11;
                hatTransform = transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/tire_11").GetChild(hatIndex - 11);
            }
            else
            {
                transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/tire_21").GetComponent<Bone2D.Slot>().displayIndex = hatIndex - 18;
                hatTransform = transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/tire_21").GetChild(hatIndex - 18);
            }


            // The tag index works the same way with two slots: 1 to 10 go to pendant_6 at tagIndex
            // - 1. Higher values go to pendant_19 at tagIndex - 11.
            int tagIndex = PlayerPrefs.GetInt("DiyTagKeep");
            if (tagIndex <= 10)
            {
                transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/pendant_6").GetComponent<Bone2D.Slot>().displayIndex = tagIndex - 1;
                tagTransform = transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/pendant_6").GetChild(tagIndex - 1);
            }
            else
            {
                transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/pendant_19").GetComponent<Bone2D.Slot>().displayIndex = tagIndex - 11;
                tagTransform = transform.Find("toyegg/slots/eggs_1/diyegg/decoration/slots/pendant_19").GetChild(tagIndex - 11);
            }

            // The stored wrap index is reduced by one here. Capsule and toy share the saved
            // capsule index unchanged.
            int wrapIndex = PlayerPrefs.GetInt("DiyWrapKeep") - 1;
            transform.Find("toyegg/slots/eggs_1/diyegg").GetComponent<DisplaySpriteFrames>().displayIndex = wrapIndex;

            int capsuleIndex = PlayerPrefs.GetInt("DiyCapsuleKeep");
            transform.Find("toyegg/slots/eggs_1/capsule").GetComponent<DisplaySpriteFrames>().displayIndex = capsuleIndex;
            transform.Find("toyegg/slots/eggs_1/toy").GetComponent<DisplaySpriteFrames>().displayIndex = capsuleIndex;
        }

        RecoveryData();
    }

    /// <summary>
    /// Kills tweens on this transform and puts the egg back under its original parent at zero
    /// position and unit scale. It replays standby and clears the tap count and completion, so
    /// Crack starts over.
    /// </summary>
    public void RecoveryData()
    {
        transform.DOKill();
        transform.SetParent(originParent);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        Standby();
        crackDegree = 0;
        toucher.enabled = true;
        toucher.baseScale = Vector3.one;
        // Keeps the toucher's animation off until Crack finds the egg complete.
        toucher.animable = false;
        isComplete = false;
    }

    /// <summary>
    /// Passes the toucher's click on with this egg as the argument.
    /// </summary>
    void OnClick()
    {
        onClick.Invoke(this);
    }
}

    /// <summary>
    /// UnityEvent carrying the tapped egg, so one listener can serve many eggs.
    /// </summary>
    public class ShareEggClickEvent : UnityEngine.Events.UnityEvent<ShareEgg> { }
