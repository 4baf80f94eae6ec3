/*
 * Unity's OnMouseDown, OnMouseDrag and OnMouseUp drive one drag. The press saves the z and the
 * grab offset. Each drag frame moves the object to the pointer plus that offset at z + dragOffsetZ
 * and raises OnDragAction. Release restores the z and raises OnEndDragAction, while PauseDragState
 * ends a drag without that event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Drags a sprite that has a Collider2D with the mouse or finger.
public class SpriteDrag : MonoBehaviour
{
    [Header("No drag when the press is on UI")]
    public bool dragCheckUGUI = true;
    [Header("Z moved by while dragged")]
    public float dragOffsetZ;
    [Header("Origin follows the pointer (+dragOffset)")]
    public bool isDragOriginPoint;
    public Vector2 dragOffset;
    public bool touchEnable = true;

    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    [HideInInspector]
    public SpriteRenderer spriteRender;

    bool m_Dragging;
    Vector3 m_Offset;
    float m_Z;

    void Awake()
    {
        spriteRender = GetComponent<SpriteRenderer>();
    }

    Vector3 PointerToWorld()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    void MoveToPointer()
    {
        Vector3 p = PointerToWorld() + m_Offset;
        // Z comes from the value saved at the press, not the current one, so dragOffsetZ does not
        // pile up on every frame.
        transform.position = new Vector3(p.x, p.y, m_Z + dragOffsetZ);
    }

    void OnMouseDown()
    {
        if (!enabled || !touchEnable)
            return;
        if (dragCheckUGUI && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            return;
        m_Dragging = true;
        m_Z = transform.position.z;
        // With isDragOriginPoint, the origin sits at pointer + dragOffset; otherwise the grabbed
        // point stays under the pointer, so an object at (2,1) pressed at (1.5,1) stays 0.5 to the
        // right.
        m_Offset = isDragOriginPoint ? (Vector3)dragOffset : transform.position - PointerToWorld();
        MoveToPointer();
    }

    void OnMouseDrag()
    {
        // Turning touchEnable off mid-drag drops the drag here, without OnEndDragAction.
        if (!touchEnable)
            PauseDragState();
        if (!m_Dragging)
            return;
        MoveToPointer();
        if (OnDragAction != null)
            OnDragAction(this);
    }

    void OnMouseUp()
    {
        if (!m_Dragging)
            return;
        PauseDragState();
        if (OnEndDragAction != null)
            OnEndDragAction(this);
    }

    // Ends the drag in hand without the end action.
    public void PauseDragState()
    {
        if (!m_Dragging)
            return;
        m_Dragging = false;
        Vector3 p = transform.position;
        transform.position = new Vector3(p.x, p.y, m_Z);
    }
}
