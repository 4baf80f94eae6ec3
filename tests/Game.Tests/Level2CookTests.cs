/*
 * Drives the Level2 cook game through the engine host by clicking and dragging scene paths, then
 * checks CookGame's slots, progress bar and the Diy* PlayerPrefs it writes. StartCook loads the
 * level and enters the cook game and returns its CookGame. Cook runs the flavour and microwave
 * steps up to the brush. Decorate opens one decoration bar and picks an item. NextShown reads
 * whether the next button can be seen. Each test that uses Cook or Decorate calls StartCook first,
 * and the Wait calls between inputs give each animation time to finish before the next input.
 */
using Level2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level2CookTests : EngineTest
{
    /// <summary>
    /// W is the world-side cook game under GameView and UI is its canvas panel, so the same step
    /// often clicks a UI path and then a W path.
    /// </summary>
    const string UI = "/Canvas/CookUI/", W = "/GameView/CookGame/", Next = "/Canvas/UI/NextBtn";
    /// <summary>
    /// Caps leads into the capsule panel's scrolled content, where DropButton and the Normal and
    /// Surprise rows sit.
    /// </summary>
    const string Caps = UI + "CapsulePanel/Container/Content/", Deco = UI + "DecoraPanel/";

    /// <summary>
    /// Loads Level2, waits out its intro and presses the cook button. It returns the CookGame
    /// component so tests can read its slots and progress directly instead of going through paths.
    /// </summary>
    static CookGame StartCook()
    {
        Load("Level2");
        Wait(4);
        Click("/Canvas/SelectPanel/CookBtn");
        Wait(4);
        return Find("/GameView/CookGame").GetComponent<CookGame>();
    }

    // flavour, then the chocolate into the microwave and cooked, up to the brush
    static void Cook(int flavour)
    {
        Click(UI + "FlavorPanel/Container/ShelfView/Viewport/Content/Flavor" + flavour);
        Click(UI + "FlavorPanel/Container/ConfirmButton");
        Wait(4);
        Click(W + "Micwave/DoorTouch");
        Drag(UI + "ChocolateTool", W + "Micwave/Inside");
        Wait(2);
        Click(W + "Micwave/MicwaveTouch");
        Wait(8);
    }

    /// <summary>
    /// The kind's bar button is named kind + "Btn"; after 2 s the bar is open and item decorate_n
    /// is clicked in that kind's board. For example, Decorate("tag", 13) clicks Deco + "tagBtn" and
    /// then Deco + "Bord/Content/tag/decorate_13".
    /// </summary>
    static void Decorate(string kind, int n)
    {
        Click(Deco + kind + "Btn");
        Wait(2);
        Click(Deco + "Bord/Content/" + kind + "/decorate_" + n);
    }

    /// <summary>
    /// Both checks are needed, because an active button with a zero scale still cannot be seen.
    /// </summary>
    static bool NextShown()
    {
        var next = LevelPageManager.Instance.uiController.btnNext;
        return next.gameObject.activeSelf && next.localScale != Vector3.zero;
    }

    [Fact]
    public void ButtonsComeInBobAndStartTheirGames()
    {
        Load("Level2");
        Wait(4);
        var view = LevelPageManager.Instance.gameViewController;
        // The two select buttons end up mirrored at x = -156 and x = 156, compared to one decimal
        // place, and they accept raycasts.
        Assert.Equal(-156, view.leftButton.anchoredPosition.x, 1);
        Assert.Equal(156, view.rightButton.anchoredPosition.x, 1);
        Assert.True(view.leftButton.GetComponent<Image>().raycastTarget);
        float y = view.leftButton.anchoredPosition.y;
        Wait(0.5f);
        // A second y reading half a second later must differ, which shows that the button bobs.
        Assert.NotEqual(y, view.leftButton.anchoredPosition.y, 1);
        Click("/Canvas/SelectPanel/CookBtn");
        Wait(2);
        // Choosing cook hides the select panel and opens the flavour panel, and the machine game
        // stays off.
        Assert.False(view.selectPanel.gameObject.activeSelf);
        Assert.True(view.cookGame.flavorPanel.gameObject.activeSelf);
        Assert.False(view.machineGame.gameObject.activeSelf);

        // The level is reloaded so that the machine button is tried from a fresh select panel.
        Load("Level2");
        Wait(4);
        Click("/Canvas/SelectPanel/MachineBtn");
        Wait(2);
        // The controller is fetched again after the reload instead of reusing the earlier
        // reference.
        view = LevelPageManager.Instance.gameViewController;
        Assert.True(view.machineGame.gameObject.activeSelf);
        Assert.False(view.cookGame.gameObject.activeSelf);
    }

    [Fact]
    public void CookAnEggToLevel3()
    {
        var cook = StartCook();
        Cook(2);
        // One syrup dip followed by one mould half is one coat of two, so the bar is at 0.5. The
        // second dip and half bring it to 1.
        Drag(UI + "BrushTool", W + "Syrup/syrup1");
        Wait(1.5f);
        Drag(UI + "BrushTool", W + "Mould/Main/mould_R");
        Wait(1.5f);
        Assert.Equal(0.5f, cook.progress.bar.localScale.x);
        Drag(UI + "BrushTool", W + "Syrup/syrup2");
        Wait(1.5f);
        Drag(UI + "BrushTool", W + "Mould/Main/mould_L");
        Wait(0.5f);
        Assert.Equal(1f, cook.progress.bar.localScale.x);
        Wait(4);
        // Four seconds after the bar is full, the progress bar is scaled away and the left mould
        // shows frame 2 fully opaque.
        Assert.Equal(Vector3.zero, cook.progress.transform.localScale);
        Assert.Equal(1f, cook.mouldLSlot.color.a);
        Assert.Equal(2, cook.mouldLSlot.displayIndex);

        // Mould, filling and capsule are each finished by a tap on the world object and then Next.
        Click(W + "Mould/Click");
        Wait(2.5f);
        Click(W + "Mould/Main/LClick");
        Wait(1);
        Click(Next);
        Wait(2.5f);
        Drag(UI + "BowlTool", W + "Filling/FillingCollider");
        Wait(3);
        Click(W + "Filling/BowlClick");
        Wait(1.5f);
        Click(Next);
        Wait(4);
        // The first DropButton click opens the list and the second one drops the chosen capsule.
        // capsule_senior2 becomes 24 + 2 - 1 = 25.
        Click(Caps + "DropButton");
        Wait(2.5f);
        Click(Caps + "Surprise/Viewport/Content/capsule_senior2");
        Click(Caps + "DropButton");
        Wait(3);
        Assert.Equal(25, cook.capsuleChooseSlot.displayIndex);
        Click(W + "Capsule/CapsuleClick");
        Wait(1.5f);
        Click(Next);
        Wait(3);
        Assert.Equal(2, cook.eggsSlot1.displayIndex);
        Click(W + "Eggs/EggsClick");
        Wait(3.5f);
        // Hat 4 is in the 1–10 range, so tire1Slot shows 4 - 1 = 3. Tag 13 is in the 11-and-up
        // range, so pendant19Slot shows 13 - 11 = 2. Wrap 6 shows 6 - 1 = 5.
        Decorate("hat", 4);
        Decorate("tag", 13);
        Decorate("wrap", 6);
        Wait(2);
        Assert.Equal(3, cook.tire1Slot.displayIndex);
        Assert.Equal(2, cook.pendant19Slot.displayIndex);
        Assert.Equal(5, cook.wrapSlot.displayIndex);
        Click(Next);
        Wait(1);
        // The saved values are the capsule index and the raw hat, tag and wrap numbers, not the
        // slot indices asserted above.
        Assert.True(Saw("scene Level3"));
        Assert.Equal(25, PlayerPrefs.GetInt("DiyCapsuleKeep"));
        Assert.Equal(4, PlayerPrefs.GetInt("DiyHatKeep"));
        Assert.Equal(13, PlayerPrefs.GetInt("DiyTagKeep"));
        Assert.Equal(6, PlayerPrefs.GetInt("DiyWrapKeep"));
    }

    [Fact]
    public void CapsuleIndexFromNormalAndSeniorNames()
    {
        var cook = StartCook();
        cook.capsulePanel.gameObject.SetActive(true); // as the filling step shows it
        Click(Caps + "DropButton");
        Wait(2.5f);
        // Normal capsules are stored as number - 1 (1 gives 0, 24 gives 23). Senior capsules
        // follow them at 24 + number - 1 (1 gives 24, 3 gives 26).
        foreach (var (row, name, index) in new[] { ("Normal", "capsule_normal1", 0), ("Normal", "capsule_normal24", 23), ("Surprise", "capsule_senior1", 24), ("Surprise", "capsule_senior3", 26) })
        {
            // A click alone stores the index, with no DropButton needed, and the preview sprite is
            // named "Capsule/" + the clicked name.
            Click(Caps + row + "/Viewport/Content/" + name);
            Assert.Equal(index, PlayerPrefs.GetInt("DiyCapsuleKeep"));
            Assert.Equal("Capsule/" + name, cook.selectCapsuleImage.sprite.name);
        }
    }

    [Fact]
    public void HatAndTagSlotsByNumberRange()
    {
        var cook = StartCook();
        // Calling ShowDecoraPanel directly skips all the cooking steps.
        cook.ShowDecoraPanel();
        Wait(2.5f); // the interstitial's blocker goes
        var hats = new[] { cook.tire1Slot, cook.tire11Slot, cook.tire21Slot };
        // Each tuple is (number, hat slot, index). 1–10 go to tire1Slot at n - 1, 11–17 to
        // tire11Slot at n - 11, and 18 and up to tire21Slot at n - 18. Every other slot must read
        // -1, so each pick clears the slot of the previous pick.
        foreach (var (n, slot, index) in new[] { (1, 0, 0), (10, 0, 9), (11, 1, 0), (17, 1, 6), (18, 2, 0), (20, 2, 2) })
        {
            Decorate("hat", n);
            for (int s = 0; s < 3; s++) Assert.Equal(s == slot ? index : -1, hats[s].displayIndex);
        }
        var tags = new[] { cook.pendant6Slot, cook.pendant19Slot };
        // Tags 10 and below go to pendant6Slot at n - 1, and 11 and up go to pendant19Slot at n -
        // 11. For example, 15 gives 4.
        foreach (var (n, slot, index) in new[] { (10, 0, 9), (11, 1, 0), (15, 1, 4) })
        {
            Decorate("tag", n);
            for (int s = 0; s < 2; s++) Assert.Equal(s == slot ? index : -1, tags[s].displayIndex);
        }
        // Each key keeps the last number picked of its kind.
        Assert.Equal(20, PlayerPrefs.GetInt("DiyHatKeep"));
        Assert.Equal(15, PlayerPrefs.GetInt("DiyTagKeep"));
    }

    [Fact]
    public void MistakesDoNothing()
    {
        var cook = StartCook();
        Cook(1);
        // the brush on the mould before it is dipped
        var home = cook.brushTool.position;
        // An undipped brush paints nothing: the bar stays at 0, the right mould stays transparent
        // with its collider still on, and the brush returns to its start position.
        Drag(UI + "BrushTool", W + "Mould/Main/mould_R");
        Wait(1);
        Assert.Equal(0f, cook.progress.bar.localScale.x);
        Assert.Equal(0f, cook.mouldRSlot.color.a);
        Assert.NotNull(cook.mouldRSlot.GetComponent<Collider2D>());
        Assert.Equal(home, cook.brushTool.position);

        // the capsule panel closed with no capsule chosen
        cook.capsulePanel.gameObject.SetActive(true);
        // The panel is opened and then closed again with no pick, so it stays open, the slot keeps
        // -1 and no key is written.
        Click(Caps + "DropButton");
        Wait(2.5f);
        Click(Caps + "DropButton");
        Wait(1);
        Assert.True(cook.capsulePanel.gameObject.activeSelf);
        Assert.Equal(-1, cook.capsuleChooseSlot.displayIndex);
        Assert.False(PlayerPrefs.HasKey("DiyCapsuleKeep"));

        // next only once hat, tag and wrap are all chosen
        cook.ShowDecoraPanel();
        Wait(2.5f);
        Decorate("hat", 2);
        Decorate("tag", 2);
        Wait(1);
        // With the wrap still missing, next stays hidden.
        Assert.False(NextShown());
        Decorate("wrap", 2);
        Wait(1);
        Assert.True(NextShown());
    }
}
