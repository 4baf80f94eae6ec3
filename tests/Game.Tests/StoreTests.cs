/*
 * Drives Level1's store and rewarded-video popups to check that a side icon's lock follows
 * payment. An icon locked for in-app purchase stays locked through failed buys and a no_ads
 * restore, and opens once full_version is in StorePlugin.Bought and bought. A video-locked icon
 * opens once AdsPlugin.GrantRewardedVideo is set, and locks again after reload when its saved time
 * is over 24 hours old. Each test loads the level first and then builds the icon with Icon.
 * Clicking the locked icon opens the popup, whose buttons are reached by path under /Canvas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : EngineTest
{
    const string Id = "Level1_icon_hat";

    // A side icon with its toggle in an UnlockToolIconList, as a level's bars hold them.
    static ToolIconButton Icon(ToolIconButton.LockType lockType)
    {
        var list = Kit.UI("Icons", Find("/Canvas").transform, -500, 0, 100, 300);
        list.gameObject.AddComponent<UnlockToolIconList>();
        var icon = Kit.Image("Icon", list).gameObject;
        icon.AddComponent<Toggle>();
        var button = icon.AddComponent<ToolIconButton>();
        button.id = Id;
        button.lockType = lockType;
        // Waits briefly before handing back the button, so callers read the toggle after the
        // engine has run.
        Wait(0.1f);
        return button;
    }

    /// <summary>
    /// Locked here means the toggle cannot be clicked, not the value it shows.
    /// </summary>
    static bool Locked(ToolIconButton icon) => !icon.GetComponent<Toggle>().interactable;

    [Fact]
    public void StoreUnlocksOnlyWhenPaid()
    {
        Load("Level1");
        Wait(4); // the eggs come in behind a blocker
        var icon = Icon(ToolIconButton.LockType.Iap);
        Assert.True(Locked(icon));
        Program.Click(icon.gameObject); // a locked iap icon opens the store
        Wait(1);
        const string store = "/Canvas/IapPopUp(Clone)/container/";
        // All four buttons are clicked with nothing bought, so the test expects four "not paid"
        // logs, four alerts and no saved keys.
        foreach (var button in new[] { "btnFullVersion", "btnAllContent", "btnNoAds", "btnRestore" }) Click(store + button);
        Assert.Equal(4, Count("not paid"));
        Assert.Equal(4, Count("alert: "));
        Assert.False(PlayerPrefs.HasKey(UnlockManager.full_version) || PlayerPrefs.HasKey(UnlockManager.all_content) || PlayerPrefs.HasKey(UnlockManager.no_ads));
        Assert.True(Locked(icon));

        StorePlugin.Bought.Add(UnlockManager.no_ads); // a restore saves only what was bought
        Click(store + "btnRestore");
        Assert.True(Saw("store restore: no_ads"));
        Assert.Equal(1, PlayerPrefs.GetInt(UnlockManager.no_ads));
        Assert.False(PlayerPrefs.HasKey(UnlockManager.full_version));
        // A saved no_ads alone leaves the iap icon locked.
        Assert.True(Locked(icon));

        StorePlugin.Bought.Add(UnlockManager.full_version);
        Click(store + "btnFullVersion");
        Wait(0.1f);
        Assert.True(Saw("store purchase full_version: paid"));
        Assert.Equal(1, PlayerPrefs.GetInt(UnlockManager.full_version));
        // Buying full_version unlocks the icon and removes its lockImg child.
        Assert.False(Locked(icon));
        Assert.Null(icon.transform.Find("lockImg"));
        Click(store + "btnClose");
        Wait(1);
        Assert.Null(GameObject.Find("IapPopUp(Clone)"));
    }

    [Fact]
    public void GrantedVideoUnlocksTheIconFor24Hours()
    {
        Load("Level1");
        Wait(4); // the eggs come in behind a blocker
        var icon = Icon(ToolIconButton.LockType.Video);
        Program.Click(icon.gameObject);
        Wait(1);
        const string video = "/Canvas/MiniIapPopup(Clone)/container/btnWatchVideo";
        Click(video);
        Assert.True(Saw("ad rewarded video: not granted"));
        Assert.True(Locked(icon));

        AdsPlugin.GrantRewardedVideo = true;
        Click(video);
        Wait(1);
        Assert.False(Locked(icon));
        Assert.Null(GameObject.Find("MiniIapPopup(Clone)"));
        Load("Level1");
        // The unlock survives a reload because it is kept in PlayerPrefs under Id.
        Assert.False(Locked(Icon(ToolIconButton.LockType.Video)));
        // Writes back the tick count of 25 hours ago, one hour past the window, so the next load
        // must show the icon locked.
        PlayerPrefs.SetString(Id, DateTime.Now.AddHours(-25).Ticks.ToString());
        Load("Level1");
        Assert.True(Locked(Icon(ToolIconButton.LockType.Video)));
    }
}
