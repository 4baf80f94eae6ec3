/*
 * Plays the Level1 scene through its buttons and eggs as a player would, with the random seed
 * fixed at 7 so each run gets the same random sequence. StartLevel loads the level and waits four
 * seconds for the eggs to pop in. The egg on the stage is found by the path Shown, and Playing
 * reads its armature's current animation. Tests follow the Printed lines for sounds, particles,
 * ads and scene loads, and reach the popup clones the level places under the canvas.
 */
using System;
using System.IO;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level1Tests : EngineTest
{
    /// <summary>
    /// Wildcard path for whichever egg is currently on the stage.
    /// </summary>
    const string Shown = "/Canvas/GameView/Stage/*";

    static void StartLevel()
    {
        UnityEngine.Random.InitState(7);
        Load("Level1");
        Wait(4);
    }

    static string Playing(GameObject egg) => egg.GetComponentInChildren<Armature>().currentAnimationName;

    // Taps the egg on the stage through its five cracks and the toy, then once more for its finish.
    static void CrackShown()
    {
        // Seven taps: the first five wait 0.5 s for each crack, the last two wait 2.5 s for the
        // toy and the finish.
        for (int i = 0; i < 7; i++)
        {
            Click(Shown);
            Wait(i < 5 ? 0.5f : 2.5f);
        }
    }

    /// <summary>
    /// The map button asks first: No stays in the level and Yes loads the map page. Share and store
    /// open their popups, and Home loads the home page.
    /// </summary>
    [Fact]
    public void LevelButtonsOpenTheMapShareStoreAndHome()
    {
        StartLevel();
        Click("/Canvas/UI/Left_Top_Anchor/MapBtn");
        Wait(1.5f);
        Click("/Canvas/ConfirmPopUp(Clone)/container/No");
        Wait(2);
        Assert.False(Saw("scene MapPage"));
        Click("/Canvas/UI/Right_Top_Anchor/ShareBtn");
        Wait(1.5f); // the flash over the screen fades
        Assert.NotNull(Find("/Canvas/SharePopUp(Clone)").GetComponent<SharePopUp>());
        Click("/Canvas/SharePopUp(Clone)/container/btnClose");
        Wait(1);
        Click("/Canvas/UI/Right_Top_Anchor/StoreBtn");
        Wait(1);
        Assert.NotNull(Find("/Canvas/IapPopUp(Clone)").GetComponent<IapPopUp>());
        Click("/Canvas/IapPopUp(Clone)/container/btnClose");
        Wait(1);
        Click("/Canvas/UI/Left_Top_Anchor/MapBtn");
        Wait(1.5f);
        Click("/Canvas/ConfirmPopUp(Clone)/container/Yes");
        Wait(2);
        Assert.True(Saw("scene MapPage"));
        Load("Level1");
        Wait(4);
        Click("/Canvas/UI/Left_Top_Anchor/HomeBtn");
        Wait(2);
        Assert.True(Saw("scene HomePage"));
    }

    [Fact]
    public void EggsPopInAndCrackToTheToy()
    {
        StartLevel();
        // Four pop-in tap sounds, every egg at least full scale, and the shown egg enlarged to
        // 2.5.
        Assert.Equal(4, Count("sound Sounds/Tap/egg1"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<ToyEgg>(), e => Assert.True(e.transform.localScale.x >= 1));
        var egg = Find(Shown);
        Assert.Equal(2.5f, egg.transform.localScale.x, 2);
        for (int i = 1; i <= 5; i++)
        {
            Click(Shown);
            Click(Shown); // during the crack animation: nothing
            Assert.Equal(i, Count("sound Sounds/Tap/carack"));
            // Each crack plays the sound with its own number, carack1 to carack5, and the matching
            // crack animation.
            Assert.StartsWith("sound Sounds/Tap/carack" + i, Printed.Last(l => l.Contains("carack")));
            Assert.Equal("crack" + i, Playing(egg));
            Wait(0.5f);
        }
        Click(Shown);
        Wait(2.5f);
        Assert.Equal("toy_standby", Playing(egg));
        Assert.True(egg.GetComponent<ToyEgg>().isComplete);
        Click(Shown);
        var other = UnityEngine.Object.FindObjectsOfType<ToyEgg>().First(e => e.gameObject != egg && e.transform.parent.name.StartsWith("Cell"));
        Program.Click(other.gameObject); // while the egg finishes the blocker is over the grid
        Assert.True(Saw("lands on BlockLayer2(Clone)"));
        Wait(2.5f);
        // The finished egg plays the toy particle once, another egg takes the stage, and this one
        // goes back to its grid parent.
        Assert.Equal(1, Count("particle toyParticle play"));
        var next = Find(Shown);
        Assert.NotEqual(egg, next);
        Assert.Equal(egg.GetComponent<ToyEgg>().originParent, egg.transform.parent);
        Program.Click(egg); // a done egg back in the grid takes no more taps
        Wait(1);
        Assert.Equal(6, Count("sound Sounds/Tap/carack"));
        Assert.Equal(next, Find(Shown));
    }

    [Fact]
    public void HalfCrackedEggIsPutBackWhenAnotherIsTapped()
    {
        StartLevel();
        var first = Find(Shown);
        Click(Shown);
        Wait(0.5f);
        Click(Shown);
        Wait(0.5f);
        var other = UnityEngine.Object.FindObjectsOfType<ToyEgg>().First(e => e.gameObject != first).gameObject;
        // Tapping another egg after two cracks swaps it in. The first egg returns to its grid
        // parent at scale 1 playing standby, and when shown again its next tap plays crack1.
        Program.Click(other);
        Wait(1);
        Assert.Equal(other, Find(Shown));
        Assert.Equal(first.GetComponent<ToyEgg>().originParent, first.transform.parent);
        Assert.Equal(1f, first.transform.localScale.x, 2);
        Assert.Equal("standby", Playing(first));
        Program.Click(first); // shown again, it cracks from the start
        Wait(1);
        Click(Shown);
        Assert.Equal("crack1", Playing(first));
    }

    [Fact]
    public void EggTappedWhileTheOthersPopInIsTheOnlyOneShown()
    {
        StartLevel();
        StorePlugin.Bought.Add(UnlockManager.no_ads); // without ads no blocker covers the eggs as they pop in
        Click("/Canvas/UI/Right_Top_Anchor/StoreBtn");
        Wait(1);
        Click("/Canvas/IapPopUp(Clone)/container/btnNoAds");
        Click("/Canvas/IapPopUp(Clone)/container/btnClose");
        Wait(1);
        Load("Level1");
        var eggs = UnityEngine.Object.FindObjectsOfType<ToyEgg>(true);
        ToyEgg ready = null;
        // Runs up to 600 frames until some egg is still untouchable while another is fully popped
        // and touchable. That egg is tapped, and the stage must end up holding it alone.
        for (int i = 0; i < 600 && ready == null; i++)
        {
            EngineHost.RunFrame();
            if (eggs.Any(e => !e.toucher.enabled)) // while the last egg still pops in
                ready = eggs.FirstOrDefault(e => e.toucher.enabled && e.transform.localScale.x > 0.99f);
        }
        Program.Click(ready.gameObject);
        Wait(1);
        Assert.Equal(1, Find("/Canvas/GameView/Stage").transform.childCount);
        Assert.Equal(ready.gameObject, Find(Shown));
    }

    [Fact]
    public void LastEggAsksToPopNewEggs()
    {
        StartLevel();
        for (int i = 0; i < 6; i++) CrackShown();
        Assert.Equal(2, Count("particle small play")); // at the start and at the fifth egg
        Click("/Canvas/ConfirmPopUp(Clone)/container/Yes");
        Wait(4);
        // Two interstitials by now, and after Yes every egg is reset to not complete. Finishing
        // them all again brings the same question, and No loads the map.
        Assert.Equal(2, Count("ad Interstitial_Game"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<ToyEgg>(), e => Assert.False(e.isComplete));
        for (int i = 0; i < 6; i++) CrackShown();
        Assert.Contains("Pop new eggs?", Find("/Canvas/ConfirmPopUp(Clone)/container/txtInfo").GetComponent<Text>().text);
        Click("/Canvas/ConfirmPopUp(Clone)/container/No");
        Wait(3);
        Assert.True(Saw("scene MapPage"));
    }

    [Fact]
    public void ShareCapturesSavesAndShares()
    {
        int paused = 0, resumed = 0;
        Action onPause = () => paused++, onResume = () => resumed++;
        // Counts pause and resume events from outside the level; the listeners are removed in
        // finally even when an assertion fails.
        Messenger.AddListener(Director.EVENT_PAUSE, onPause);
        Messenger.AddListener(Director.EVENT_RESUME, onResume);
        try
        {
            StartLevel();
            Click("/Canvas/UI/Right_Top_Anchor/ShareBtn");
            // During the capture both top anchors are hidden. After 1.5 s they are back, with one
            // pause sent and a 1280-wide photo in the popup.
            Assert.Null(GameObject.Find("Right_Top_Anchor"));
            Assert.Null(GameObject.Find("Left_Top_Anchor"));
            Wait(1.5f);
            Assert.NotNull(GameObject.Find("Right_Top_Anchor"));
            Assert.Equal(1, paused);
            const string popup = "/Canvas/SharePopUp(Clone)/container/";
            Assert.Equal(1280, Find(popup + "photoIn/pic").GetComponent<RawImage>().texture.width);
            string shot = Path.Combine(Application.persistentDataPath, "screenshot.jpg");
            byte[] jpeg = File.ReadAllBytes(shot);
            // The screenshot file begins with the JPEG start-of-image bytes.
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, jpeg.Take(3));
            Click(popup + "btnSave");
            Assert.True(Saw("permission photos: granted"));
            // Saving asks for photo permission and prints the saved path after "saved "; that file
            // must match the screenshot byte for byte.
            string saved = Printed.Single(l => l.StartsWith("saved ")).Substring(6);
            Assert.Contains(Path.Combine("album", "DefaultAlbum"), saved);
            Assert.Equal(jpeg, File.ReadAllBytes(saved));
            Click(popup + "btnFacebook");
            Assert.True(Saw("share facebook: facebook content " + shot));
            // The second share text includes the download link, so it is set here and cleared in
            // finally.
            UnlockManager.downloadLink = "https://example.com/toyeggs";
            Click(popup + "btnTwitter");
            Assert.True(Saw("cool~~~ https://example.com/toyeggs " + shot));
            Click(popup + "btnClose");
            Wait(1);
            // Closing the popup sends one resume and removes the popup.
            Assert.Equal(1, resumed);
            Assert.Null(GameObject.Find("SharePopUp(Clone)"));
        }
        finally
        {
            Messenger.RemoveListener(Director.EVENT_PAUSE, onPause);
            Messenger.RemoveListener(Director.EVENT_RESUME, onResume);
            UnlockManager.downloadLink = string.Empty;
        }
    }
}
