/*
 * Unlocks every ToolIconButton among its direct children when the unlock-content event fires,
 * listening only while the object is enabled.
 */
using UnityEngine;

public class UnlockToolIconList : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled list gets no unlock calls.
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
    }

    private void OnUnlockContents()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            var lockToolIcon = child.GetComponent<ToolIconButton>();
            if (lockToolIcon != null)
            {
                lockToolIcon.Unlock(false);
            }
        }
    }
}
