/*
 * Lets an object be dragged by the pointer and, by default, tweened back to where the drag began.
 * Begin records the start position and the pointer offset, drag follows the pointer, and end
 * raises OnEndDragAction. It then optionally returns over 0.3 s and raises OnTweenOverAction when
 * the return finishes. New drags are refused while a return runs, and disabling the component
 * mid-drag ends the drag in place.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public bool releaseAutoBack = true;
    //the point that touches the targets, itself if none
    public Transform triggerPos;

    public event Action<UGUIDrag> OnBeginDragAction;
    public event Action<UGUIDrag> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    public bool isDragging { get; private set; }

    const float BackDuration = 0.3f;

    Vector3 m_StartPos;
    Vector3 m_Offset;
    Tweener m_BackTween;

    void Awake() {
        if (triggerPos == null) {
            triggerPos = transform;
        }
        // Also set here, so BackPosition before any drag returns to the Awake position.
        m_StartPos = transform.position;
    }

    Vector3 PointerToWorld(Vector2 screenPosition) {
        Vector3 p = Camera.main.ScreenToWorldPoint(screenPosition);
        p.z = transform.position.z;
        return p;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        //no new drag while it is going back
        if (m_BackTween != null) return;
        isDragging = true;
        m_StartPos = transform.position;
        m_Offset = transform.position - PointerToWorld(eventData.pressPosition);
        if (OnBeginDragAction != null) OnBeginDragAction(this);
    }

    public void OnDrag(PointerEventData eventData) {
        // Guards the drags refused during a return, whose OnDrag and OnEndDrag calls still arrive.
        if (isDragging) {
            transform.position = PointerToWorld(eventData.position) + m_Offset;
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (isDragging) EndDrag(releaseAutoBack);
    }

    //disabled in hand (SetDragEnable(false)): the drag ends where it is
    void OnDisable() {
        if (isDragging) EndDrag(false);
    }

    void EndDrag(bool back) {
        isDragging = false;
        // The end event fires before the return starts, so listeners see the drop position.
        if (OnEndDragAction != null) OnEndDragAction(this);
        if (back) BackPosition();
    }

    public void BackPosition() {
        // Called mid-drag, it ends the drag without the automatic return, so only the tween below
        // runs.
        if (isDragging) EndDrag(false);
        if (m_BackTween != null) m_BackTween.Kill();
        // Kill does not run OnComplete, so the field moves straight on to the new tween and is
        // cleared only when a return finishes.
        m_BackTween = transform.DOMove(m_StartPos, BackDuration).OnComplete(() => {
            m_BackTween = null;
            if (OnTweenOverAction != null) OnTweenOverAction(this);
        });
    }
}
