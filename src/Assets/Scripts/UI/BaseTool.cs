/*
 * Gates a draggable tool behind an unlock. While enabled it listens for the unlock-content
 * message, and a locked tool has its child UGUIDrag disabled. A click on a locked tool opens an
 * unlock popup. A video unlock saves the tool's unlock, re-enables dragging and plays a sound,
 * while other unlocks arrive through the unlock-content message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseTool : MonoBehaviour, IPointerClickHandler {
    public enum LockType {
        None    = 0,
        Iap     = 1,
        Video   = 2
    }

    [Header("Unlock Setting")]
    public string id;
    public LockType lockType = LockType.None;
    private bool m_locked;

    // not Start: CollisionTriggerTool has its own
    protected virtual void OnEnable() {
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContent);
        if (lockType != LockType.None) {
            // StartCoroutine runs up to the first yield at once, so a locked tool's drag is
            // already off when OnEnable returns.
            StartCoroutine(CheckLock());
        }
    }

    protected virtual void OnDisable() {
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContent);
    }

    IEnumerator CheckLock() {
        if (!UnlockManager.instance.GetToolUnlockStatus(this)) {
            SetLocked(true);
        }
        // BaseGameUIController.Start gives video tools their id
        yield return null;
        // OnUnlockContent acts only on a tool that is currently locked, and it only ever unlocks.
        OnUnlockContent();
    }

    void OnUnlockContent() {
        if (m_locked && UnlockManager.instance.GetToolUnlockStatus(this)) {
            SetLocked(false);
        }
    }

    void SetLocked(bool locked) {
        m_locked = locked;
        // Needs a UGUIDrag on this object or a child, active or not, or this line throws.
        GetComponentInChildren<UGUIDrag>(true).enabled = !locked;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (!m_locked) return;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Video tools get the small popup wired to OnUnlock. Other locked tools get the full
        // purchase popup with no callback and rely on the unlock message.
        if (lockType == LockType.Video) {
            IapPopUp iap = BasePopUp.Show<IapPopUp>("MiniIapPopup", null);
            iap.SetVideoUnlockCallback(id, OnUnlock);
        }
        else {
            BasePopUp.Show<IapPopUp>("IapPopUp", null);
        }
    }

    void OnUnlock() {
        UnlockManager.instance.SaveToolUnlock(this);
        SetLocked(false);
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
    }
}
