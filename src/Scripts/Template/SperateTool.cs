/*
 * Animates a two-piece UI tool. Pick and put rotate the halves between open and resting angles.
 * OnMoveToTarget and OnUse slide them apart and run a callback when finished, and OnReset slides
 * them back.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SperateTool : MonoBehaviour
{
    public RectTransform left;
    public RectTransform right;

    private void Start()
    {
    }

    public void OnPick()
    {
        left.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        right.DOLocalRotate(new Vector3(0, 0, 180), 0.5f);
    }

    public void OnPut()
    {
        left.DOLocalRotate(new Vector3(0, 0, 123.5f), 0.5f);
        right.DOLocalRotate(new Vector3(0, 0, 55.7f), 0.5f);
    }

    public void OnMoveToTarget(Action callBack)
    {
        // Moves are relative to the current position. Each half first travels 38 units outward,
        // then 80 more in OnUse, so OnReset's 118 (38 + 80) returns both halves to their start.
        left.DOAnchorPosX(-38, 0.5f).SetRelative();
        right.DOAnchorPosX(38, 0.5f).SetRelative().OnComplete(() => { callBack.Invoke(); });
    }


    public void OnUse(Action callBack)
    {
        left.DOAnchorPosX(-80, 2.5f).SetRelative();
        right.DOAnchorPosX(80, 2.5f).SetRelative().OnComplete(() => { callBack.Invoke(); });
    }


    public void OnReset()
    {
        left.DOAnchorPosX(118, .5f).SetRelative();
        right.DOAnchorPosX(-118, .5f).SetRelative();
        // Restores the same angles OnPut uses, so a reset tool matches the put-down pose.
        left.DOLocalRotate(new Vector3(0, 0, 123.5f), 0.5f);
        right.DOLocalRotate(new Vector3(0, 0, 55.7f), 0.5f);
    }
}
