/*
 * A locked icon gets a lock overlay, and its Toggle is disabled. Clicking it opens a video-unlock
 * or purchase popup. A successful video unlock saves the unlock, removes the overlay and plays an
 * effect. Unlocked toggle icons raise onClickEvent when switched on, and non-toggle icons raise it
 * on click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// this Script for side bar icon button
/// functions:
///     checking unlock tools
///     
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler {
    public enum LockType {
        None    = 0,
        Iap     = 1,
        Video   = 2
    }

    [Header("Unlock Setting")]
    public string id;
    public LockType lockType = LockType.None;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;
    public Vector2 lockImgPos;
    public float lockImgScale = 1f;
    private Toggle m_tg;
    /// <summary>
    /// Last toggle value seen, so that onClickEvent fires only on a change from off to on.
    /// </summary>
    private bool m_tg_default;
    /// <summary>
    /// A non-null value means the icon is still locked. Unlock destroys the overlay and clears this
    /// field.
    /// </summary>
    private Image m_lockImg;

    [Header("Call Funtions")]
    [SerializeField]
    private UnityEvent m_onClick = new UnityEvent();
    public UnityEvent onClickEvent {
        get {
            return m_onClick;
        }
    }

    void Start() {
        m_tg = GetComponent<Toggle>();

        if (m_tg) {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }

        if (lockType != LockType.None) {
            // Any lock type other than Iap uses the video sprite.
            Sprite spr = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;

            if (!UnlockManager.instance.GetSideIconUnlockStatus(this)) {
                GameObject tempLockImg = new GameObject("lockImg");
                m_lockImg = tempLockImg.AddComponent<Image>();
                // The overlay ignores raycasts so that clicks reach this button's OnPointerClick.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = spr;
                m_lockImg.material = unlockMat;
                m_lockImg.rectTransform.SetParent(transform);
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();

                if (m_tg) {
                    m_tg.interactable = false;
                }
            }
        }
    }

    // toggle button callfunction OnPointerClick
    public void OnPointerClick(PointerEventData eventData) {
        // show iap pop up or video pop up handle
        if (m_lockImg != null && lockType != LockType.None) {
            // The sprite check makes the popup match the overlay that is shown. Drag releases are
            // ignored so that scrolling the bar opens nothing, although the sound still plays.
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite) {
                if (!eventData.dragging) {
                    ShowVideoAlert();
                }
            }
            else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite) {
                if (!eventData.dragging) {
                    ShowIapPopUp();
                }
            }
        }
		else if(m_tg == null){		
			// Toggle icons raise onClickEvent only through OnToggleChange, which avoids a double
			// call.
			onClickEvent.Invoke();
        }
    }

    // show min iap pop up
    void ShowVideoAlert() {
        IapPopUp iap = BasePopUp.Show<IapPopUp>("MiniIapPopup", null);
		iap.shopType = iapShopType;
        // The video popup calls OnUnlock with this id once the unlock succeeds.
        iap.SetVideoUnlockCallback(id, OnUnlock);
    }

    // show iap pop up
    void ShowIapPopUp() {
        Transform pop = Instantiate(Resources.Load<Transform>("IapPopUp"));
        pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        pop.localScale = Vector3.one;
        pop.localPosition = Vector3.zero;
    }

	// lock video component callfunction OnUnlock
    void OnUnlock() {
        // Saves first, then plays the effect. The particle object is destroyed after 3 s.
        Unlock();

        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");

        // unlock effect only for video and play once
        Transform eff = Instantiate(Resources.Load<Transform>("IconParticle"));
        eff.transform.SetParent(transform);
        eff.transform.localScale = Vector3.one;
        eff.transform.localPosition = Vector3.zero;
        Destroy(eff.gameObject, 3);

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        // Both targets are read when the sequence is built, so the icon goes from 1 to 1.2 and
        // back to 1. The x value stands for all axes.
        seq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        seq.Play();

    }

    /// <summary>
    /// When save is false, this clears only the lock overlay and the disabled toggle.
    /// </summary>
    public void Unlock(bool save = true) {
        if (save) {
            UnlockManager.instance.SaveSideIconUnlock(this);
        }

        if (m_lockImg) {
            Destroy(m_lockImg.gameObject);
        }

        if (m_tg) {
            m_tg.interactable = true;
        }

        m_lockImg = null;
    }

    private void OnToggleChange(bool flag) {
        // Going from off to on invokes the event. Turning off, or repeating the same value, does
        // not.
        if (flag && m_tg_default != flag) {
            onClickEvent.Invoke();
        }

        m_tg_default = flag;
    }
}
