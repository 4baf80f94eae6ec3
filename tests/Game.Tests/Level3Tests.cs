/*
 * Writes the Diy* PlayerPrefs the way Level2 leaves them, loads Level3 and picks out the DIY
 * ShareEgg clone. Each tap on that egg moves it one crack stage further, and the tests check the
 * decoration slots, the egg's parent, the shell, the capsule and the toy at each stage. A senior
 * capsule value adds a SpellingToy popup that has to be solved before the egg is complete. A
 * further test builds eggs straight from the scene's template with ResetData to map hat, tag and
 * capsule numbers.
 */
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level3's share eggs, one of them the player's own egg built from the Diy* values that Level2 saved.
public class Level3Tests : EngineTest
{
    /// <summary>
    /// The path is relative to the egg's transform and points at the decoration slots of the DIY
    /// egg.
    /// </summary>
    const string Deco = "toyegg/slots/eggs_1/diyegg/decoration/slots/";

    /// <summary>
    /// Must run before the egg is built, either before Start or before ResetData, because the egg
    /// reads these four keys.
    /// </summary>
    static void SaveDiy(int capsule, int hat, int tag, int wrap)
    {
        PlayerPrefs.SetInt("DiyCapsuleKeep", capsule);
        PlayerPrefs.SetInt("DiyHatKeep", hat);
        PlayerPrefs.SetInt("DiyTagKeep", tag);
        PlayerPrefs.SetInt("DiyWrapKeep", wrap);
    }

    // Level3 as Level2 opens it (no loading screen), until the eggs have rolled in; returns the DIY copy among them.
    static ShareEgg Start()
    {
        // Waits 12 s for the eggs to roll in. Single throws unless exactly one DiyEgg clone
        // exists.
        Load("Level3");
        Wait(12);
        return Object.FindObjectsOfType<ShareEgg>().Single(e => e.name == "DiyEgg(Clone)");
    }

    /// <summary>
    /// Clicks the egg's own object instead of a path, then waits long enough for that crack stage
    /// to finish.
    /// </summary>
    static void Tap(ShareEgg egg, float wait = 1.5f)
    {
        Program.Click(egg.gameObject);
        Wait(wait);
    }

    /// <summary>
    /// Transform.Find returns null for a wrong path, so a typo fails here with a null reference.
    /// </summary>
    static GameObject Part(ShareEgg egg, string path) => egg.transform.Find(path).gameObject;

    [Fact]
    public void DiyEggWearsTheSavedLookAndCracksToItsToy()
    {
        // Hat 12 gives tire_11 index 1. Tag 3 gives pendant_6 index 2. Wrap 4 gives frame 3 on the
        // shell, and capsule 5 gives frame 5 on the toy.
        SaveDiy(5, 12, 3, 4);
        var egg = Start();
        // After the load, lv_complete_count reads 1.
        Assert.Equal(1, PlayerPrefs.GetInt("lv_complete_count"));
        Assert.Equal(1, Part(egg, Deco + "tire_11").GetComponent<Slot>().displayIndex);
        Assert.Equal(2, Part(egg, Deco + "pendant_6").GetComponent<Slot>().displayIndex);
        Assert.Equal(3, Part(egg, "toyegg/slots/eggs_1/diyegg").GetComponent<DisplaySpriteFrames>().displayIndex);
        Assert.Equal(5, Part(egg, "toyegg/slots/eggs_1/toy").GetComponent<DisplaySpriteFrames>().displayIndex);
        // The original parent is kept so that the last check can see the egg return to its cell.
        var cell = egg.transform.parent;

        // The first tap moves the egg under "mask". The next three remove a hat piece, then a tag
        // piece, then the shell. The fifth makes the toy opaque, hides the capsule and plays
        // carack5.
        Tap(egg);
        Assert.Equal("mask", egg.transform.parent.name);
        Tap(egg);
        Assert.False(Part(egg, Deco + "tire_11/tire_11_1").activeSelf);
        Tap(egg);
        Assert.False(Part(egg, Deco + "pendant_6/pendant_6_2").activeSelf);
        Tap(egg);
        Assert.False(Part(egg, "toyegg/slots/eggs_1/diyegg").activeSelf);
        Tap(egg, 2.5f);
        Assert.Equal(1, Part(egg, "toyegg/slots/eggs_1/toy").GetComponent<Image>().color.a);
        Assert.False(Part(egg, "toyegg/slots/eggs_1/capsule").activeSelf);
        Assert.True(Saw("sound Sounds/Tap/carack5"));

        // The sixth tap plays the toy particle, puts the egg back in its cell and hides the mask.
        Tap(egg, 2.5f);
        Assert.True(Saw("particle toyParticle play"));
        Assert.Equal(cell, egg.transform.parent);
        Assert.False(Find("/Canvas/GameView").transform.Find("mask").gameObject.activeSelf);
    }

    [Fact]
    public void SeniorCapsulePopupClosedEarlyThenFinished()
    {
        // Capsule 25 is a senior value, so five taps lead to SpellingToy2Popup instead of the
        // plain toy.
        SaveDiy(25, 1, 11, 1);
        var egg = Start();
        for (int i = 0; i < 5; i++) Tap(egg);
        const string popup = "/Canvas/SpellingToy2Popup(Clone)/container/";
        // Closing the popup before it is solved leaves the capsule showing and the egg incomplete.
        Click(popup + "btnClose");
        Wait(1);
        Assert.Empty(Object.FindObjectsOfType<SpellingToyPopup>());
        Assert.True(Part(egg, "toyegg/slots/eggs_1/capsule").activeSelf);
        Assert.False(egg.isComplete);

        // Tapping again reopens the popup. piece1 dropped on place2 is a wrong place and gives no
        // shiny sound.
        Tap(egg);
        Drag(popup + "Pieces/piece1", popup + "Toy/place2");
        Wait(0.5f);
        Assert.False(Saw("sound UI/shiny"));
        // Each piece is then dropped on its matching place. The popup closes by itself, the toy
        // holds four piece images, and the egg is complete.
        for (int i = 1; i <= 4; i++) Drag(popup + "Pieces/piece" + i, popup + "Toy/place" + i);
        Wait(3);
        Assert.Empty(Object.FindObjectsOfType<SpellingToyPopup>());
        var toy = Part(egg, "toyegg/slots/eggs_1/toy/Toy");
        Assert.Equal(4, toy.GetComponentsInChildren<Image>().Count(p => p.name.StartsWith("piece")));
        Assert.False(Part(egg, "toyegg/slots/eggs_1/capsule").activeSelf);
        Assert.True(egg.isComplete);
    }

    [Fact]
    public void HatAndTagSlotsByNumberAndPopupByCapsule()
    {
        Load("Level3");
        Wait(0.1f);
        // Only 0.1 s after loading, the scene's own DiyEgg template, not a rolled-in clone, serves
        // as the source for copies.
        var diy = Object.FindObjectsOfType<ShareEgg>().Single(e => e.name == "DiyEgg");
        // Writes the values, copies the template and calls ResetData so the copy is built from the
        // new values. Each copy is destroyed 8 s later.
        ShareEgg Made(int capsule, int hat, int tag)
        {
            SaveDiy(capsule, hat, tag, 1);
            var egg = Object.Instantiate(diy);
            egg.ResetData();
            Object.Destroy(egg.gameObject, 8);
            return egg;
        }
        // Hats 1–10 go to tire_1 at n - 1, 11–17 to tire_11 at n - 11, and 18–24 to tire_21 at n -
        // 18, so 24 gives 6.
        foreach (var (hat, slot, index) in new[] { (1, "tire_1", 0), (10, "tire_1", 9), (11, "tire_11", 0), (17, "tire_11", 6), (18, "tire_21", 0), (24, "tire_21", 6) })
            Assert.Equal(index, Part(Made(0, hat, 1), Deco + slot).GetComponent<Slot>().displayIndex);
        // Tags 1–10 go to pendant_6 at n - 1, and 11–20 go to pendant_19 at n - 11.
        foreach (var (tag, slot, index) in new[] { (1, "pendant_6", 0), (10, "pendant_6", 9), (11, "pendant_19", 0), (20, "pendant_19", 9) })
            Assert.Equal(index, Part(Made(0, 1, tag), Deco + slot).GetComponent<Slot>().displayIndex);

        // Capsule 23 opens no popup and the egg completes. 24 opens SpellingToy1Popup and 29 opens
        // SpellingToy6Popup, so the popup number is capsule - 23.
        foreach (var (capsule, prefab) in new[] { (23, null), (24, "SpellingToy1Popup"), (29, "SpellingToy6Popup") })
        {
            var egg = Made(capsule, 1, 1);
            for (int i = 0; i < 4; i++) { egg.Crack(); Wait(1.5f); }
            var shown = Object.FindObjectsOfType<SpellingToyPopup>();
            // SingleOrDefault gives null when no popup is open and throws if more than one is
            // open.
            Assert.Equal(prefab, shown.Select(p => p.name.Replace("(Clone)", "")).SingleOrDefault());
            Assert.Equal(prefab == null, egg.isComplete);
            // Open popups are closed so that the next capsule starts with none.
            foreach (var p in shown) p.Close();
            Wait(1);
        }
    }
}
