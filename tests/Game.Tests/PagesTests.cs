/*
 * Covers the pages outside the levels: the launch, home and map pages, their popups and ads, and
 * the shared BlockLayer, Loading and Messenger helpers. Most checks read the lines the engine host
 * logs, such as "scene X", "ad X", "sound X" and "particle X play", through Saw, Count and
 * Printed. Others read PlayerPrefs or static fields after scripted clicks and waits. Key feeds a
 * key press into the host one frame at a time.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PagesTests : EngineTest
{
    /// <summary>
    /// Runs one frame right after the key press so the game can see the key that frame.
    /// </summary>
    static void Key(KeyCode key)
    {
        EngineHost.KeyDown(key);
        EngineHost.RunFrame();
    }

    [Fact]
    public void LaunchRestoresSettingsAndOpensHomeBehindTheLoadingScreen()
    {
        // The values set before launch must reach UnlockManager.currentLv and
        // AudioListener.volume, which is 0 because audio is 0.
        PlayerPrefs.SetInt("CurrentLv", 2);
        PlayerPrefs.SetInt("audio", 0);
        Load("LaunchPage");
        Wait(0.5f);
        Assert.True(Saw("scene HomePage"));
        Assert.Equal("com.toyeggs.noads", UnlockManager.no_ads);
        Assert.Equal(2, UnlockManager.currentLv);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0.6f, AudioManager.Instance.bgMusicVolume);
        // At 0.5 s the loading screen still covers HomePage and the home intro sound has not
        // played. By 3 s the screen is gone and the startpage animation is running.
        Assert.NotNull(Loading.current);
        Assert.False(Saw("Sounds/Home/bigegg"));
        Wait(2.5f);
        Assert.Null(Loading.current);
        Assert.Equal("startpage", Find("/mainAnimation").GetComponent<Bone2D.Armature>().currentAnimationName);
    }

    [Fact]
    public void PlayWorksOnlyAfterTheIntroAndOpensTheMapWithAnAd()
    {
        Load("HomePage");
        // During the intro, Play makes no sound and the reset button is still scaled to zero.
        Click("/Canvas/btnPlay");
        Wait(1);
        Assert.False(Saw("Sounds/Home/play"));
        Assert.Equal(Vector3.zero, Find("/Canvas/btnReset").transform.localScale);
        Wait(12);
        Assert.True(Find("/logo").activeSelf);
        Assert.Equal(Vector3.one, Find("/Canvas/btnReset").transform.localScale);
        // After 13 s the tap counts: it plays the particle and, 2 s later, the Interstitial_Home
        // ad and MapPage are both logged.
        Click("/Canvas/btnPlay");
        Assert.True(Saw("particle playParticle play"));
        Wait(2);
        Assert.True(Saw("ad Interstitial_Home"));
        Assert.True(Saw("scene MapPage"));
    }

    [Fact]
    public void NoAdsRecordSkipsTheHomeAndMapAds()
    {
        // With no_ads set to 1, not a single line beginning with "ad " is logged across home and
        // map, and tapping the map stores CurrentLv 1.
        PlayerPrefs.SetInt("no_ads", 1);
        Load("HomePage");
        Wait(13);
        Click("/Canvas/btnPlay");
        Wait(2.5f);
        Click("/Canvas/Tap");
        Wait(4);
        Assert.True(Saw("scene MapPage"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLv"));
        Assert.False(Saw("ad "));
    }

    [Fact]
    public void ResetChangesProgressOnlyOnYes()
    {
        PlayerPrefs.SetInt("UnlockRoleIndex", 4);
        PlayerPrefs.SetInt("CurrentLv", 3);
        Load("HomePage");
        Wait(13); // the buttons show after the opening
        // "No" leaves UnlockRoleIndex 4 and CurrentLv 3. The following "Yes" resets both to 1.
        // Either answer clears the popup instance.
        foreach (var answer in new[] { "No", "Yes" })
        {
            Click("/Canvas/btnReset");
            Wait(1.5f);
            Assert.Equal("Reset all progress?", Find("/Canvas/ConfirmPopUp(Clone)/container/txtInfo").GetComponent<Text>().text);
            Click("/Canvas/ConfirmPopUp(Clone)/container/" + answer);
            Wait(2);
            Assert.Null(ConfirmPopUpController.instance);
            Assert.Equal(answer == "Yes" ? 1 : 4, PlayerPrefs.GetInt("UnlockRoleIndex"));
            Assert.Equal(answer == "Yes" ? 1 : 3, PlayerPrefs.GetInt("CurrentLv"));
        }
    }

    [Fact]
    public void RateUsRecordsAndEscapeQuitsOnlyOnYes()
    {
        Load("HomePage");
        Wait(13); // the buttons show after the opening
        Click("/Canvas/btnRateUs");
        Wait(1);
        // Rating stores rate_us = 1 and closes the popup.
        Click("/Canvas/RateUsPopUp(Clone)/container/btnRate");
        Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("rate_us"));
        Assert.Empty(GameObject.Find("/Canvas").GetComponentsInChildren<RateUsPopUp>());
        // Escape opens the quit confirmation, and only "Yes" sets QuitRequested.
        foreach (var answer in new[] { "No", "Yes" })
        {
            Key(KeyCode.Escape);
            Wait(1.5f);
            Assert.Equal("Are you sure you want to quit this game?", ConfirmPopUpController.instance.txtInfo.text);
            Click("/Canvas/ConfirmPopUp(Clone)/container/" + answer);
            Wait(2);
            Assert.Equal(answer == "Yes", EngineHost.QuitRequested);
        }
    }

    [Fact]
    public void MapSoundToggleAndTapOpensLevel1WithAnAdOnLoadStart()
    {
        UnlockManager.currentLv = 2;
        Load("MapPage");
        Wait(1);
        var sound = "/Canvas/MapUI/Top_Anchor/btnSound";
        // The first click mutes and stores audio = 0, and the second click stores 1 again.
        Click(sound);
        Assert.Equal(0, PlayerPrefs.GetInt("audio"));
        Click(sound); // its own click is played while muted
        Assert.Equal(1, PlayerPrefs.GetInt("audio"));
        // The log shows the second click's sound at volume 0.
        Assert.Contains("sound UI/button_common (volume 0)", Printed);
        // The map tap plays map_chosen at volume 1. CurrentLv is 1 at 2 s, and the MAP_OPEN_BACK
        // ad is logged only between 2 s and 3 s.
        Click("/Canvas/Tap");
        Assert.Contains("sound Sounds/Effect/map_chosen (volume 1)", Printed);
        Wait(2);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLv"));
        Assert.False(Saw("ad MAP_OPEN_BACK"));
        Wait(1);
        Assert.True(Saw("ad MAP_OPEN_BACK"));
    }

    [Fact]
    public void MapAsksForARatingOnceAfterALevelUntilRated()
    {
        // A count of 2 with no rating opens the rate popup and resets the count to 0. With rate_us
        // set, a count of 1 opens nothing and stays at 1.
        PlayerPrefs.SetInt("lv_complete_count", 2);
        Load("MapPage");
        Wait(1);
        Assert.NotNull(Find("/Canvas/RateUsPopUp(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("lv_complete_count"));
        PlayerPrefs.SetInt("lv_complete_count", 1);
        PlayerPrefs.SetInt("rate_us", 1);
        Load("MapPage");
        Wait(1);
        Assert.Empty(GameObject.Find("/Canvas").GetComponentsInChildren<RateUsPopUp>());
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
    }

    [Fact]
    public void PageStartsAfterTheLoadingScreenIsRemovedOrAtOnceWithoutOne()
    {
        // Loaded without a loading screen, the map starts at once, and RopeSwing is logged within
        // 0.2 s.
        Load("MapPage");
        Wait(0.2f);
        Assert.True(Saw("UI/RopeSwing"));
        Wait(0.5f);
        // The log is cleared so the checks below only see the second load.
        Printed.Clear();
        var loading = Loading.Create("MapPage");
        Wait(0.4f);
        Assert.True(Saw("scene MapPage"));
        Assert.False(Saw("UI/RopeSwing"));
        // The UnityEngine.Object bool is true while the loading screen exists. While it does, the
        // map is loaded but has not started. Once it is destroyed, Loading.current is null and
        // RopeSwing plays.
        Assert.True(loading);
        Wait(0.6f);
        Assert.False(loading);
        Assert.Null(Loading.current);
        Assert.True(Saw("UI/RopeSwing"));
    }

    [Fact]
    public void BlockLayerIsOneAtATimeAndRemovingTwiceIsHarmless()
    {
        Load("MapPage");
        // Counts BlockLayer2 clones anywhere under Canvas.
        Func<int> layers = () => GameObject.Find("/Canvas").GetComponentsInChildren<Image>().Count(i => i.name == "BlockLayer2(Clone)");
        // A second Show while a layer is up adds no second layer.
        BlockLayer.Show("BlockLayer2");
        BlockLayer.Show("BlockLayer2");
        Assert.Equal(1, layers());
        // With 1 passed, the layer is still there at 0.5 s and gone by 1.1 s. The repeated Remove
        // neither throws nor leaves anything behind, and a later Show works again.
        BlockLayer.Remove(1);
        BlockLayer.Remove(1);
        Wait(0.5f);
        Assert.Equal(1, layers());
        Wait(0.6f);
        Assert.Equal(0, layers());
        BlockLayer.Show("BlockLayer2");
        Assert.Equal(1, layers());
    }

    [Fact]
    public void MessengerSkipsListenersRemovedDuringADispatch()
    {
        int a = 0, b = 0, c = 0;
        Action la = null, lb = () => b++, lc = () => c++;
        // During the first dispatch la removes itself and lc. lc is skipped even in that same
        // dispatch, while lb runs both times, which gives (1, 2, 0).
        la = () => { a++; Messenger.RemoveListener("pages_test", la); Messenger.RemoveListener("pages_test", lc); };
        Messenger.AddListener("pages_test", la);
        Messenger.AddListener("pages_test", lb);
        Messenger.AddListener("pages_test", lc);
        Messenger.DispatchEvent("pages_test");
        Messenger.DispatchEvent("pages_test");
        Assert.Equal((1, 2, 0), (a, b, c));
        // lb is removed so that the "pages_test" event has no listeners left after the test.
        Messenger.RemoveListener("pages_test", lb);
    }
}
