/*
 * Drives one tappable egg through its stages: a bone-animation standby, one crack animation per
 * tap, then a single opening into a toy with a random spin or scale pop. Taps from the attached
 * UITouchScale are passed on through onClick with the egg itself, so a controller decides when
 * Crack is called. ResetData picks random egg and toy looks, then RecoveryData puts the egg back
 * under its saved parent in its starting state.
 */
using UnityEngine;
using Bone2D;
using Level1;
using DG.Tweening;
using UnityEngine.Events;
using System;

public class ToyEgg : MonoBehaviour
{
    public int standbyAnimIndex;
    public int leftRollAnimIndex = 1;
    public int rightRollAnimIndex = 2;
    /// <summary>
    /// These play in order, one per tap. With the five defaults the egg opens on the sixth tap, and
    /// from the seventh tap on Crack returns false.
    /// </summary>
    public int[] crackAnimIndexs = new int[] { 4, 5, 6, 7, 8 };
    public int crackToToyAnimIndex = 10;
    public int toyStandbyAnimIndex = 12;
    public Slot eggStyleSlot;
    public Slot toyStyleSlot;

    [HideInInspector]
    public ToyEggClickEvent onClick = new ToyEggClickEvent();
    [HideInInspector]
    public UITouchScale toucher;

    private Armature mainArmature;
    /// <summary>
    /// Counts the crack animations already played, from 0 up to crackAnimIndexs.Length.
    /// RecoveryData sets it back to 0.
    /// </summary>
    private int crackDegree;

    [HideInInspector]
    public Transform originParent;

    [HideInInspector]
    public bool isComplete;

    void Awake()
    {
        toucher = GetComponent<UITouchScale>();
        toucher.onTouchClick.AddListener(OnClick);

        mainArmature = transform.GetChild(0).GetComponent<Armature>();

        // The parent is saved so RecoveryData and the controller can put the egg back after it was
        // moved elsewhere.
        originParent = transform.parent;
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

    public bool Crack()
    {
        // An opened egg only turns touch animation back on and returns false, which the controller
        // takes as the cue for its completion animation.
        if (isComplete)
        {
            toucher.animable = true;
            return false;
        }

        LevelPageManager.Instance.clickParticle.Play();

        if (crackDegree < crackAnimIndexs.Length)
        {
            // Touch stays off while a crack animation plays, so a tap cannot start the next one
            // early.
            toucher.enabled = false;

            mainArmature.PlayAnimationByIndex(crackAnimIndexs[crackDegree], () =>
            {
                toucher.enabled = true;
            });

            crackDegree++;

            // sound
            AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack" + crackDegree.ToString());
        }
        else
        {
            toucher.enabled = false;
            LevelPageManager.Instance.RandomSuprise();

            mainArmature.PlayAnimationByIndex(crackToToyAnimIndex, () =>
            {
                // Range with int bounds excludes the max, so this is 0 or 1: a coin flip between a
                // double spin and a scale pop.
                int randomResult = UnityEngine.Random.Range(0, 2);

                if (randomResult == 1)
                {
                    transform.DORotate(new Vector3(0f, 0f, 720f), 0.7f).SetRelative().OnComplete(() =>
                    {
                        toucher.enabled = true;
                    });
                }
                else
                {
                    Vector3 tempScale = transform.localScale;

                    // The egg grows to twice the captured scale, then after 0.2 s shrinks back
                    // over 0.3 s, and only then does touch return.
                    transform.DOScale(tempScale * 2f, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        transform.DOScale(tempScale, 0.3f).SetDelay(0.2f).OnComplete(() =>
                        {
                            toucher.enabled = true;
                        });
                    });
                }

                mainArmature.PlayAnimationByIndex(toyStandbyAnimIndex);
            });

            // sound
            AudioManager.Instance.PlaySoundEffect("Sounds/Tap/carack5");

            isComplete = true;
        }

        return true;
    }

    public void ResetData()
    {
        if (eggStyleSlot != null)
            eggStyleSlot.displayIndex = UnityEngine.Random.Range(0, eggStyleSlot.transform.childCount);

        if (toyStyleSlot != null)
        {
            int randomResult = UnityEngine.Random.Range(0, toyStyleSlot.transform.childCount);

            // A pick of 8 or 18 is turned into 9, so this method never assigns those two indices.
            if (randomResult == 8 || randomResult == 18)
            {
                randomResult = 9;
            }

            toyStyleSlot.displayIndex = randomResult;
        }

        RecoveryData();
    }

    public void RecoveryData()
    {
        // Running tweens are killed without completing, so their OnComplete callbacks, which would
        // turn touch back on, do not fire after the reset.
        transform.DOKill(false);
        transform.SetParent(originParent);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        Standby();

        crackDegree = 0;
        toucher.enabled = true;
        toucher.baseScale = Vector3.one;

        isComplete = false;
        toucher.animable = false;
    }

    private void OnClick()
    {
        onClick.Invoke(this);
    }
}

public class ToyEggClickEvent : UnityEvent<ToyEgg> { }
