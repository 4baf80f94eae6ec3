/*
 * Gives a pressed control shrink-and-restore scale feedback and exposes press and click as events.
 * Press tweens the target to baseScale times (1 - scale), and release tweens it back to baseScale,
 * each over during seconds. Anim plays a grow-and-return pulse. Each tween first kills the
 * previous one on the target.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
    public Transform target;
    public Vector3 baseScale;
    public float scale = 0.1f;
    public float during = 0.15f;
    public bool animable = true;
    public UnityEvent onTouchDown = new UnityEvent();
    public UnityEvent onTouchClick = new UnityEvent();

    void Awake() {
        if (target == null) {
            target = transform;
        }
        // A zero baseScale means unset, so it is taken from the target's scale at Awake.
        if (baseScale == Vector3.zero) {
            // a button hidden at scale 0 is shown at 1
            baseScale = target.localScale == Vector3.zero ? Vector3.one : target.localScale;
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        onTouchDown.Invoke();
        if (animable) {
            target.DOKill();
            // With scale 0.1 and a base of (1,1,1), the press shrinks the target to (0.9,0.9,0.9).
            target.DOScale(baseScale * (1 - scale), during);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (animable) {
            target.DOKill();
            target.DOScale(baseScale, during);
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        onTouchClick.Invoke();
    }

    public void Anim() {
        target.DOKill();
        target.localScale = baseScale;
        // Two yoyo loops go up to baseScale * (1 + scale) and back in 2 * during. Starting from
        // baseScale makes the pulse end at rest.
        target.DOScale(baseScale * (1 + scale), during).SetLoops(2, LoopType.Yoyo);
    }
}
