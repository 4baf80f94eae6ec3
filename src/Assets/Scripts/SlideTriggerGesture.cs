/*
 * Completes a drag gesture. When the dragged sprite hovers over the target collider, dragging
 * pauses and the sprite moves onto the target in 0.2 s. Both sprites then fade out over 0.2 s, and
 * OnFinished is raised.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class SlideTriggerGesture : MonoBehaviour {
    public SpriteDragHoverListener dragFrom;
    public Collider2D dragTo;

    public event Action<SlideTriggerGesture> OnFinished;

    private void Awake() {
       
    }

    void Start () {
        // Registers dragTo as the hover target so that OnHoverEnter fires when the dragged sprite
        // enters it.
        dragFrom.AddSpecifiedTarget(dragTo, null);
        dragFrom.callBack.OnHoverEnterEvent.AddListener(OnHoverEnter);
    }

    public void SetDragEnable(bool enable) {
        dragFrom.dragger.touchEnable = enable;
    }

    void OnHoverEnter(GameObject tool, GameObject target) {        
        dragFrom.dragger.PauseDragState();
        dragFrom.transform.DOMove(dragTo.transform.position, 0.2f, false).OnComplete(delegate {
            dragFrom.GetComponent<SpriteRenderer>().DOFade(0, 0.2f);
            dragTo.GetComponent<SpriteRenderer>().DOFade(0, 0.2f).OnComplete(delegate {
                if (OnFinished != null)
                    OnFinished(this);
            });
        });
    }
}
