/*
 * Unlocks every SpriteTouchLock among its direct children when the configured Messenger event
 * fires. It listens only while enabled.
 */
using UnityEngine;

public class UnlockSpriteLockList : MonoBehaviour
{
    public string unlockEventName = GameManager.EVENT_UNLOCK_LEVEL;

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Added in OnEnable and removed in OnDisable with the same event name. If unlockEventName
        // changes while enabled, the listener is removed from the wrong event.
        Messenger.AddListener(unlockEventName, OnUnlockEvent);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(unlockEventName, OnUnlockEvent);
    }

    private void OnUnlockEvent()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            var lockSprite = child.GetComponent<SpriteTouchLock>();
            if (lockSprite != null)
            {
                // Only direct children are checked, and children without the component are
                // skipped.
                lockSprite.Unlock(false);
            }
        }
    }
}
