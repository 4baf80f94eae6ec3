/*
 * Locks a sprite behind an in-app purchase or a rewarded video. At Start, a locked sprite gets a
 * lock badge child and its SpriteDrag's touch is turned off. A tap on the sprite then opens the
 * matching unlock popup. Unlocking removes the badge and restores touch, and when saving it
 * records the unlock. A video unlock also plays a sound, a particle burst and a short scale
 * bounce.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteTouchLock : MonoBehaviour
{
    public enum LockType
    {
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
    public Vector2 lockImgPos;
    public float lockImgScale = 1f;
    private SpriteDrag m_drag;
    private SpriteRenderer m_lockImg;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();

        // The status is read once, here; afterwards only Unlock removes the badge.
        if (lockType != LockType.None && !UnlockManager.instance.GetSpriteUnlockStatus(this))
        {
            GameObject tempLockImg = new GameObject("lockImg");
            m_lockImg = tempLockImg.AddComponent<SpriteRenderer>();
            m_lockImg.sprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            tempLockImg.transform.SetParent(transform);
            // The small negative z sets the badge just off the sprite's plane instead of level
            // with it.
            tempLockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
            tempLockImg.transform.localScale = Vector3.one * lockImgScale;

            if (m_drag)
            {
                m_drag.touchEnable = false;
            }
        }
    }

    // a tap on the sprite's collider
    void OnMouseUpAsButton()
    {
        // m_lockImg doubles as the locked flag: null means unlocked, so taps on an open sprite do
        // nothing.
        if (m_lockImg == null)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        if (lockType == LockType.Video)
        {
            IapPopUp iap = BasePopUp.Show<IapPopUp>("MiniIapPopup", null);
            iap.shopType = iapShopType;
            iap.SetVideoUnlockCallback(id, OnUnlock);
        }
        else
        {
            BasePopUp.Show<IapPopUp>("IapPopUp", null);
        }
    }

    void OnUnlock()
    {
        Unlock();

        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");

        Transform eff = Instantiate(Resources.Load<Transform>("IconParticle"));
        eff.SetParent(transform);
        eff.localScale = Vector3.one;
        eff.localPosition = Vector3.zero;
        Destroy(eff.gameObject, 3);

        Sequence seq = DOTween.Sequence();
        // Both steps read localScale when the sequence is built, so a scale of 1 grows to 1.2 and
        // returns to 1. The float overload sets all three axes from x.
        seq.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        seq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        seq.Play();
    }

    public void Unlock(bool save = true)
    {
        // Passing false clears the badge without writing the unlock.
        if (save)
        {
            UnlockManager.instance.SaveSpriteIconUnlock(this);
        }

        if (m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
            if (m_drag)
            {
                m_drag.touchEnable = true;
            }
        }

        m_lockImg = null;
    }
}
