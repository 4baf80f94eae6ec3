/*
 * Reports when an object dragged by SpriteDrag moves into one of a set of registered 2D colliders.
 * On each drag frame it finds an enabled, active registered collider that contains the object's
 * position. Only a change to a new collider fires that target's own callback and then
 * OnHoverEnterEvent, both with (this object, target). Ending the drag forgets the hovered
 * collider, so the next drag over the same target fires again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SpriteDragHoverListener : MonoBehaviour {

    [Serializable]
    public class HoverEvent : UnityEvent<GameObject, GameObject> { }

    [Serializable]
    public class CallBack {
        //(dragged object, target)
        public HoverEvent OnHoverEnterEvent = new HoverEvent();
    }

    public SpriteDrag dragger;
    public CallBack callBack = new CallBack();

    Dictionary<Collider2D, Action<GameObject, GameObject>> m_Targets = new Dictionary<Collider2D, Action<GameObject, GameObject>>();
    Collider2D m_Hovered;

    void Awake() {
        if (dragger == null) {
            dragger = GetComponent<SpriteDrag>();
        }
        dragger.OnDragAction += OnDrag;
        dragger.OnEndDragAction += drag => m_Hovered = null;
    }

    //onEnter (may be null): called with (dragged object, target) when the drag enters this target
    public void AddSpecifiedTarget(Collider2D target, Action<GameObject, GameObject> onEnter) {
        // Registering the same collider twice replaces its callback.
        m_Targets[target] = onEnter;
    }

    void OnDrag(SpriteDrag drag) {
        Collider2D over = null;
        // When targets overlap, the first one found in the dictionary's enumeration wins.
        foreach (var pair in m_Targets) {
            if (pair.Key.enabled && pair.Key.gameObject.activeInHierarchy && pair.Key.OverlapPoint(drag.transform.position)) {
                over = pair.Key;
                break;
            }
        }
        // Staying on the same target, or off all targets, fires nothing. Moving straight from one
        // target to another fires for the new one.
        if (over == m_Hovered) return;
        m_Hovered = over;
        if (over == null) return;
        if (m_Targets[over] != null) m_Targets[over](gameObject, over.gameObject);
        callBack.OnHoverEnterEvent.Invoke(gameObject, over.gameObject);
    }
}
