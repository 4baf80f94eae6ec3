/*
 * Runs once as the startup scene's coroutine Start. It fixes the frame rate, turns off multi-touch
 * and loads the store purchase ids into UnlockManager: iOS ids first, replaced on Android by
 * Google Play or Amazon ids. After a short wait it applies the saved mute setting and music
 * volume, then opens a launch loading screen that goes to the home page.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LaunchPageManager : MonoBehaviour
{
    [Header("ios iap id")] public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;

    public string ios_no_ads = string.Empty;

    [Header("google play iap id")] public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;

    public string gp_no_ads = string.Empty;

    [Header("amazon iap id")] public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;

    public string amazon_no_ads = string.Empty;
    
    [Header("Other")] [Range(0.1f,1)]public float bgVolume = 1;

    private IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        // UnlockManager uses these ids as PlayerPrefs keys for purchase flags. They are set before
        // Init and before any unlock query.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();

        UnlockManager.instance.Init();
        
        if (Application.platform == RuntimePlatform.Android)
        {
            int platform = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            // A platform code of 32 selects the Google Play ids; any other code from the Android
            // side selects the Amazon ids.
            if (platform == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }

         yield return new WaitForSeconds(0.12f);

        
            
        // The "audio" preference defaults to 1. A stored 0 mutes every sound through the global
        // listener volume.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;
        
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
        }

        Loading loading = Loading.Create("HomePage");
        loading.isLaunchLoading = true;
        loading.nextDelay = 2f;
    }

}
