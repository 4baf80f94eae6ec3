using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;

public class HomePageManager : GamePageManager
{
    [Space] public RawImage btnPrivacy;
    [Space] public RawImage btnRateUs;
    [Space] public RawImage btnPlay;
    [Space] public RawImage btnStore;
    [Space] public RawImage btnReset;
    [Space] public RawImage btnMore;
    public SpriteRenderer bg;
    public string iosPrivacyUrl;
    public string androidPrivacyUrl;
    public GameObject logo;
    private Texture m_logoTex;
    private Texture m_cacheStartpageTex;

    public Armature mainAnimation;

    protected override void Init()
    {
        btnPlay.transform.localScale = Vector3.zero;
        btnPlay.GetComponent<Button>().enabled = false;
    }

    public void SetAnchorPosOffset(RectTransform rt, Vector2 offset)
    {
        var anchored = rt.anchoredPosition;
        anchored += offset;

        rt.anchoredPosition = anchored;
    }

    public void displayTextures()
    {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    protected override void OnLoadingRemoved()
    {
        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim()
    {
        mainAnimation.PlayAnimation("startpage");
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/bigegg", 1, 1.2f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/magic1", 1, 3.5f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/magic2", 1, 5f);
        yield return new WaitForSeconds(6.1f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/logo", 1, 1f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/logo1", 1, 1f);
        mainAnimation.PlayAnimation("startpagestandby");
        logo.gameObject.SetActive(true);
        var logoArmature = logo.transform.GetChild(0).GetComponent<Armature>();
        logoArmature.PlayAnimationByIndex(0,()=> { logoArmature.PlayAnimationByIndex(1);},0);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(4.5f);
        btnPrivacy.GetComponent<UIEffect>().show();
        btnReset.GetComponent<UIEffect>().show();
        btnRateUs.GetComponent<UIEffect>().show();
        btnStore.GetComponent<UIEffect>().show();
        btnMore.GetComponent<UIEffect>().show();
        yield return new WaitForSeconds(1.5f);
        yield return btnPlay.transform.DOScale(Vector3.one * 1f, 0.5f).SetEase(Ease.OutBack)
            .WaitForCompletion();
        btnPlay.GetComponent<Button>().enabled = true;
        btnPlay.transform.DOScale(Vector3.one * 1.1f, 0.8f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Home/play", 1, 0);
        btnPlay.GetComponentInChildren<ParticleSystem>().Play();
        Loading.Create("MapPage", 1.2f);

        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            AdsManager.Instance.ShowAds(AdType.Interstitial_Home);
        }
    }

    public void OnClickReset()
    {
        var popup = ConfirmPopUpController.CreateAlert();
        popup.txtInfo.fontSize += 5;
        popup.Show("Reset all progress?", (obj) =>
        {
            if (obj)
            {
                UnlockManager.instance.ResetUnlockRoleIndex();
                
            }
        });
    }


    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
    }

    public void OnClickPrivacy()
    {
#if UNITY_IOS
        Application.OpenURL(iosPrivacyUrl);
#endif
#if UNITY_ANDROID
        Application.OpenURL(androidPrivacyUrl);
#endif
    }

    void OnDisable()
    {
    }

    private void Update()
    {
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape))
        {
            if (ConfirmPopUpController.instance == null)
            {
                var popup = ConfirmPopUpController.CreateAlert();
                popup.Show("Are you sure you want to quit this game?", (result) =>
                {
                    if (result)
                    {
                        PluginManager.Instance.QuitGame();
                    }
                });
            }
        }
    }
}
