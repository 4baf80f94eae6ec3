// Stand-in for the vendor's native ad network plugin: interstitials and rewarded videos.
using System;
using UnityEngine;

public enum kAD_INDEX
{
    MAP_OPEN_BACK
}

public class AdsPlugin
{
    // the ad network's answer to a rewarded video; a test sets it to true to be granted
    public static bool GrantRewardedVideo;

    public void ShowAd(kAD_INDEX index)
    {
        EngineHost.Output?.Invoke("ad " + index);
    }

    public void ShowInterstitial(string name)
    {
        EngineHost.Output?.Invoke("ad " + name);
    }

    public void ShowRewardedVideo(Action<bool> done)
    {
        EngineHost.Output?.Invoke("ad rewarded video: " + (GrantRewardedVideo ? "granted" : "not granted"));
        done(GrantRewardedVideo);
    }
}
