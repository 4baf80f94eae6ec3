/*
 * A draggable tool that tracks which of its target colliders the drag point is over. UGUIDrag's
 * begin and end events show and hide the tip objects, play an optional voice at drag start and
 * raise onToolEnd. On each frame of a drag, Update finds an enabled, active collider that contains
 * the trigger point, stores it in currentCollider and raises onHoverCollisionsEvt. A listener can
 * then call RemoveCurrentCollider to retire that target.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class CollisionTriggerTool : BaseTool {

    [Header("Targets")]
    public Collider2D[] colliders = new Collider2D[0];
    [Header("Shown while dragged")]
    public Transform[] draggingTips = new Transform[0];
    public AudioClip startDragVoice;

    //every frame while dragged over one of the colliders (currentCollider)
    public UnityEvent onHoverCollisionsEvt = new UnityEvent();
    public UnityEvent onToolEnd = new UnityEvent();

    [HideInInspector]
    public UGUIDrag drager;
    [HideInInspector]
    public Collider2D currentCollider;
    [HideInInspector]
    public int totalColliderCount;

    AudioSource m_Audio;

    void Awake() {
        if (drager == null) drager = GetComponent<UGUIDrag>();
        drager.OnBeginDragAction += OnDragBegin;
        drager.OnEndDragAction += OnDragEnd;
        // Counted at Awake, so it keeps the starting count after targets are removed.
        totalColliderCount = colliders.Length;
    }

    void Start() {
        ShowTips(false);
    }

    void Update() {
        if (!drager.isDragging) return;
        // Cleared on each dragging frame, and left as it was once the drag ends, so an onToolEnd
        // listener still sees the last collider hit.
        currentCollider = null;
        // Converting to Vector2 drops z, so only x and y are tested.
        Vector2 p = drager.triggerPos.position;
        foreach (Collider2D c in colliders) {
            if (c.enabled && c.gameObject.activeInHierarchy && c.OverlapPoint(p)) {
                currentCollider = c;
                onHoverCollisionsEvt.Invoke();
                return;
            }
        }
    }

    void OnDragBegin(UGUIDrag drag) {
        ShowTips(true);
        if (startDragVoice != null) {
            // The AudioSource is added on first use and then reused, so a new drag start restarts
            // the voice.
            if (m_Audio == null) {
                m_Audio = gameObject.AddComponent<AudioSource>();
                m_Audio.playOnAwake = false;
            }
            m_Audio.clip = startDragVoice;
            m_Audio.Play();
        }
    }

    void OnDragEnd(UGUIDrag drag) {
        ShowTips(false);
        onToolEnd.Invoke();
    }

    void ShowTips(bool show) {
        foreach (Transform tip in draggingTips) {
            tip.gameObject.SetActive(show);
        }
    }

    public void SetDragEnable(bool enable) {
        drager.enabled = enable;
    }

    public void RemoveCurrentCollider(Action done, bool destroyCollider = true) {
        // Needs a current collider; with none, c.transform throws below.
        Collider2D c = currentCollider;
        colliders = Array.FindAll(colliders, x => x != c);
        foreach (Transform tip in draggingTips) {
            // Tips parented to the removed collider's object are hidden and dropped, so later
            // drags no longer show them.
            if (tip.parent == c.transform) tip.gameObject.SetActive(false);
        }
        draggingTips = Array.FindAll(draggingTips, tip => tip.parent != c.transform);
        if (destroyCollider) {
            // Destroys only the Collider2D component, not its GameObject.
            Destroy(c);
        } else {
            c.enabled = false;
        }
        if (done != null) done();
    }

    public void StopSounds() {
        if (m_Audio != null) m_Audio.Stop();
    }
}
