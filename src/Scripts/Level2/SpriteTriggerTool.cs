/*
 * Re-raises 2D trigger enter, stay and exit as UnityEvents, but only for colliders in the
 * colliders list. Other colliders are ignored, and an empty list silences all three events.
 * currentCollider holds the latest matching collider and is cleared on exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SpriteTriggerTool : MonoBehaviour
{
    public UnityEvent onTriggerEnter;
    public UnityEvent onTriggerStay;
    public UnityEvent onTriggerExit;

    [HideInInspector]
    public Collider2D currentCollider;

    public List<Collider2D> colliders = new List<Collider2D>();

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!colliders.Contains(other))
            return;

        // The event fires before currentCollider is updated, so listeners still see the previous
        // value.
        onTriggerEnter.Invoke();
        currentCollider = other;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (!colliders.Contains(other))
            return;

        onTriggerStay.Invoke();
        currentCollider = other;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (!colliders.Contains(other))
            return;

        onTriggerExit.Invoke();
        currentCollider = null;
    }
}
