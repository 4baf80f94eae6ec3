/*
 * A scale pop effect. The target's scale at Awake is its shown size, and Start collapses it to
 * zero and, when autoShow, shows it after delay. show grows it back with an OutBack ease and
 * disAppear shrinks it to zero with InBack. Each takes during seconds and first kills any running
 * tween.
 */
using DG.Tweening;
using UnityEngine;

public class UIEffect : Effect
{
    public float during = 0.5f;
    private Vector3 m_scale;

    void Awake()
    {
        if (effectTarget == null)
        {
            effectTarget = transform;
        }
        // Read in Awake, before Start zeroes it, so show returns to the designed size.
        m_scale = effectTarget.localScale;
    }

    protected override void Start()
    {
        base.Start();
        effectTarget.localScale = Vector3.zero;
        if (autoShow)
        {
            delayShow(delay);
        }
    }

    public override void show()
    {
        effectTarget.DOKill();
        effectTarget.DOScale(m_scale, during).SetEase(Ease.OutBack).OnComplete(showEnd);
    }

    public override void disAppear()
    {
        effectTarget.DOKill();
        effectTarget.DOScale(Vector3.zero, during).SetEase(Ease.InBack).OnComplete(disAppearEnd);
    }
}
