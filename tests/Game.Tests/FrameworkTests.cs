/*
 * Builds one level scene in code and drives the shared gameplay framework through it. Tools
 * dragged from the left and bottom bars report hovers and clicks to the view controller, second
 * bars swap in and out, the hand tip and next button run on timers, and the progress indicator
 * tracks each tool. LoadLevel registers and loads the scene, and its builder stores the UI
 * controller, view and progress indicator in fields that each test then reads. Target and Tool add
 * the pieces the builder places, and HoldBrush holds a pointer over a target for a set number of
 * frames. Tests that run several rounds reload the scene each round, so those fields always point
 * at the latest build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A level's UI bars and drag tools, joined as a level scene joins them, with a stand-in level page and view controller.
public class FrameworkTests : EngineTest
{
    /// <summary>
    /// Its level index is fixed at 2, and the GlueTool check expects the id Level2_tool_GlueTool to
    /// follow from it.
    /// </summary>
    class Page : GamePageManager
    {
        protected override void Init() { }
        protected override int GetLevelIndex() => 2;
    }

    // stands for a level's view controller: the receivers of BaseGameUIController's messages
    class View : BaseGameViewController
    {
        /// <summary>
        /// Records each message as "hover", "click" or "change" plus the sender's name, or as the
        /// confirmed text, in arrival order.
        /// </summary>
        public readonly List<string> Got = new List<string>();
        /// <summary>
        /// Runs on every brush hover after it is recorded. It does nothing by default; tests put a
        /// CommonToolLogicManager handler here so the hovered slot gets processed.
        /// </summary>
        public Action<CollisionTriggerTool> OnBrush = t => { };
        protected override void OnAllToolsDone() { }
        void OnTool1BrushHover(CollisionTriggerTool t) { Got.Add("hover " + t.name); OnBrush(t); }
        void OnTool2SpoonClick(CollisionTriggerTool t) => Got.Add("click " + t.name);
        void OnTool1CombHover(CollisionTriggerTool t) => Got.Add("hover " + t.name);
        void OnChangeColor(GameObject icon) => Got.Add("change " + icon.name);
        void OnColorConfirmed() => Got.Add("Color confirmed");
        void OnChangePattern(GameObject icon) => Got.Add("change " + icon.name);
        void OnPatternConfirmed() => Got.Add("Pattern confirmed");
    }

    /// <summary>
    /// Path prefix of the left first bar, where the brush, spoon and glue tools sit.
    /// </summary>
    const string Bar = "/Canvas/UI/Left_Anchor/FirstBar/";
    /// <summary>
    /// Resting world position of the brush in the bar; tests compare against it to see that the
    /// tool came back.
    /// </summary>
    static readonly Vector3 Home = new Vector3(-5.4f, 1.5f, 0);
    BaseGameUIController ui;
    View view;
    ProgressIndicator progress;
    /// <summary>
    /// Counts done callbacks from the handlers; the multi-case test resets it for each round.
    /// </summary>
    int done;

    // the brush's targets: slots at x = 1, 3, 5 ... each with its display, a collider "Col" and its "Arrow"
    void LoadLevel(int displays, params string[] brushTargets)
    {
        // The builder only runs when the scene loads, so ui, view and progress are filled after
        // Load. Each call registers a builder that captures this call's display count and targets.
        EngineHost.RegisterScene("FrameworkLevel", () =>
        {
            Kit.Camera();
            var canvas = Kit.Canvas();
            ui = Kit.LevelUI<BaseGameUIController>(canvas);
            ui.transform.Find("NextBtn").gameObject.SetActive(true);
            // Target i sits at x = 1 + 2i, so Knot1 and Knot2 are placed at x = 1 and x = 3.
            var targets = brushTargets.Select((name, i) => Target(name, 1 + 2 * i, displays)).ToArray();
            var left = Kit.UI("Left_Anchor", ui.transform, -540, 0);
            var bar = Kit.UI("FirstBar", left, 0, 0, 150, 600);
            var bell = Kit.UI("BellTool", bar, 0, -300); // a hidden click tool with no collision trigger
            bell.gameObject.AddComponent<BaseTool>();
            bell.gameObject.AddComponent<UIToolCompleteCheck>().clickTool = true;
            bell.gameObject.SetActive(false);
            // Only the brush and the comb get the target colliders; spoon and glue get none.
            Tool("BrushTool", bar, 150, targets);
            Tool("SpoonTool", bar, 0).gameObject.AddComponent<UIToolCompleteCheck>().clickTool = true;
            // The glue is locked behind a video, yet it still counts among the five tools the view
            // lists.
            Tool("GlueTool", bar, -150).lockType = BaseTool.LockType.Video;
            SecondBar(left, "ColorIcons", false);
            var bottom = Kit.UI("Bottom_Anchor", ui.transform, 0, -300);
            // The comb sits on a bottom first bar, the second bar tests drag from.
            Tool("CombTool", Kit.UI("FirstBar", bottom, 0, 0, 600, 150), 0, targets);
            SecondBar(bottom, "PatternIcons", true);
            // Its bar's x scale is read through Shown as the displayed fraction.
            progress = Kit.UI("ProgressIndicator", canvas, 0, 300, 300, 40).gameObject.AddComponent<ProgressIndicator>();
            progress.bar = Kit.UI("Bar", progress.transform, 0, 0, 300, 40);
            var page = Kit.Go("Page").AddComponent<Page>();
            page.baseGameUIController = ui;
            // Assigned inside the builder so tests reach the same view instance the page uses.
            page.baseGameViewController = view = Kit.Go("View").AddComponent<View>();
            // The page's particle system, printed as "particle Shine play". With playOnAwake off,
            // the Shine counts in the tests come from explicit plays.
            var shine = (page.quanpingsmallParticle = Kit.Particles("Shine", null)).main;
            shine.playOnAwake = false;
        });
        Load("FrameworkLevel");
        Wait(0.1f);
    }

    /// <summary>
    /// Builds a Slot with the given number of sprite displays. The first display shares the slot's
    /// name and later ones add their index, so three displays on Knot give Knot, Knot1 and Knot2.
    /// It also adds a 1x1 box collider named Col with an Arrow child, and returns that collider as
    /// the tool target.
    /// </summary>
    static Collider2D Target(string name, float x, int displays)
    {
        var slot = Kit.Go(name, null, x, 0).AddComponent<Slot>();
        for (int i = 0; i < displays; i++) Kit.Go(i == 0 ? name : name + i, slot.transform).AddComponent<SpriteRenderer>();
        var col = Kit.Box(Kit.Go("Col", slot.transform).transform, 1, 1).GetComponent<Collider2D>();
        Kit.Go("Arrow", col.transform);
        return col;
    }

    /// <summary>
    /// Adds a draggable image tool to a bar at height y with the given target colliders. Callers
    /// add extras, such as a lock type or a click check, to the returned tool.
    /// </summary>
    static CollisionTriggerTool Tool(string name, Transform bar, float y, params Collider2D[] targets)
    {
        var rt = Kit.UI(name, bar, 0, y);
        rt.gameObject.AddComponent<Image>();
        rt.gameObject.AddComponent<UGUIDrag>();
        var tool = rt.gameObject.AddComponent<CollisionTriggerTool>();
        tool.colliders = targets;
        return tool;
    }

    /// <summary>
    /// Adds a SecondBar with a ScrollBar/Viewport/Content path and a hidden close button, plus a
    /// separate group of two toggle icons in one toggle group. The group is laid out horizontally
    /// for the bottom bar and vertically for the left. The tests later click the icons under
    /// Content, so showing the bar is expected to move the group there.
    /// </summary>
    static void SecondBar(Transform anchor, string icons, bool bottom)
    {
        var bar = Kit.UI("SecondBar", anchor, 0, 0, 150, 600);
        bar.gameObject.AddComponent<SecondScrollView>();
        Kit.UI("Content", Kit.UI("Viewport", Kit.UI("ScrollBar", bar)));
        Kit.Image("CloseBtn", bar, 0, 280).gameObject.SetActive(false);
        var group = Kit.UI(icons, Kit.UI("SecondIcons", anchor), 0, 0, 110, 220);
        if (bottom) group.gameObject.AddComponent<HorizontalLayoutGroup>(); else group.gameObject.AddComponent<VerticalLayoutGroup>();
        var toggles = group.gameObject.AddComponent<ToggleGroup>();
        for (int i = 0; i < 2; i++)
        {
            // Icon names drop "Icons" and add the index, so ColorIcons gives Color0 and Color1.
            // The y values 55 and -55 fill the 220-high group.
            var icon = Kit.Image(icons.Replace("Icons", "") + i, group, 0, 55 - 110 * i);
            icon.gameObject.AddComponent<Toggle>().group = toggles;
            icon.gameObject.AddComponent<ToolIconButton>();
        }
    }

    // the brush picked up and held over a target frame after frame, then let go; eachFrame runs after every frame till a second later
    void HoldBrush(string target, int frames, Action eachFrame = null)
    {
        // The pointer goes down on the tool one frame before it moves, so the drag starts at the
        // tool before it jumps to the target.
        EngineHost.PointerDown(Find(Bar + "BrushTool"));
        EngineHost.RunFrame();
        EngineHost.PointerMove(EngineHost.ScreenPosition(Find(target)));
        // With frames = 30 this runs 90 frames and releases the pointer just before the 31st.
        for (int i = 0; i < frames + 60; i++)
        {
            if (i == frames) EngineHost.PointerUp();
            EngineHost.RunFrame();
            eachFrame?.Invoke();
        }
    }

    /// <summary>
    /// Displayed progress fraction, taken from the bar's x scale.
    /// </summary>
    float Shown => progress.bar.localScale.x;

    /// <summary>
    /// Drags the brush, spoon and comb onto one target and checks that the start-drag sound plays
    /// exactly once, even though the bar is hidden and shown again.
    /// </summary>
    [Fact]
    public void FirstBarToolsSendHoverAndClickToTheViewController()
    {
        LoadLevel(1, "Knot");
        var brush = Find(Bar + "BrushTool").GetComponent<CollisionTriggerTool>();
        brush.startDragVoice = new AudioClip { name = "scissors" };
        Drag(Bar + "BrushTool", "/Knot/Col");
        brush.gameObject.SetActive(false); // the bar hidden and shown again: the voice is for drags only
        brush.gameObject.SetActive(true);
        Assert.Equal(1, Count("sound scissors"));
        Click(Bar + "SpoonTool");
        Drag(Bar + "SpoonTool", "/Knot/Col");
        Drag("/Canvas/UI/Bottom_Anchor/FirstBar/CombTool", "/Knot/Col");
        // Distinct collapses repeated messages, so this checks which messages came and in what
        // first order. The spoon, though both clicked and dragged, yields only a click.
        Assert.Equal(new[] { "hover BrushTool", "click SpoonTool", "hover CombTool" }, view.Got.Distinct());
        Wait(0.5f);
        // Half a second after its drag, the brush is expected back at Home.
        Assert.Equal(Home, Find(Bar + "BrushTool").transform.position);
        Assert.Equal("Level2_tool_GlueTool", view.allToolsDic["GlueTool"].id);
        // Five tools: brush, spoon, glue and comb, plus the hidden bell.
        Assert.Equal(5, view.allToolsDic.Count);
    }

    /// <summary>
    /// Showing a second bar hides the first. Clicking an icon there reports the change and shows
    /// the close button. Hiding the bar sends the confirmation, brings the first bar back and
    /// clears the clicked toggle.
    /// </summary>
    [Fact]
    public void SecondBarIconSendsChangeAndHidingItSendsConfirmed()
    {
        LoadLevel(1, "Knot");
        ui.ShowSecondBar("ColorIcons");
        Wait(2.5f);
        Assert.False(ui.firstBar.gameObject.activeSelf);
        Click("/Canvas/UI/Left_Anchor/SecondBar/ScrollBar/Viewport/Content/ColorIcons/Color1");
        Assert.True(Find("/Canvas/UI/Left_Anchor/SecondBar/CloseBtn").activeSelf);
        ui.HideSecondBar();
        Wait(1.5f);
        Assert.False(ui.secondBar.gameObject.activeSelf);
        Assert.True(ui.firstBar.gameObject.activeSelf);
        // Child 0 of the content is the ColorIcons group, and its child 1 is Color1, the icon
        // clicked before.
        Assert.False(ui.m_SecondContent.GetChild(0).GetChild(1).GetComponent<Toggle>().isOn);
        ui.ShowBottomSecondBar("PatternIcons");
        Wait(2.5f);
        Click("/Canvas/UI/Bottom_Anchor/SecondBar/ScrollBar/Viewport/Content/PatternIcons/Pattern1");
        ui.HideBottomSecondBar();
        Assert.Equal(new[] { "change Color1", "Color confirmed", "change Pattern1", "Pattern confirmed" }, view.Got);
        // Exactly two of the five listed voice clips play across the two bars.
        Assert.Equal(2, Printed.Count(l => new[] { "suprise", "itisamazing", "adorabel", "awsome", "great" }.Any(v => l.Contains("sound Vo/" + v))));
    }

    /// <summary>
    /// The samples at 1.3 s, 1.7 s and 3.0 s expect the tip at the end, back at the start, then at
    /// the end again, so the one-second move from x = -1 to x = 2 repeats.
    /// </summary>
    [Fact]
    public void HandTipLoopsAndNextButtonCallsOnlyItsLatestCallbackOnce()
    {
        LoadLevel(1, "Knot");
        ui.ShowHandTip(new Vector3(-1, 0, 0), new Vector3(2, 0, 0), 1);
        Wait(1.3f);
        Assert.Equal(2, ui.handTip.position.x, 2);
        Wait(0.4f);
        Assert.Equal(-1, ui.handTip.position.x, 2);
        Wait(1.3f);
        Assert.Equal(2, ui.handTip.position.x, 2);
        ui.HideHandTip();
        Assert.False(ui.handTip.gameObject.activeSelf);

        int calls = 0;
        // An immediate click does nothing; after 0.6 s a click runs the callback and hides the
        // button. Showing the button again replaces the callback: the total of 11 is 1 from the
        // first callback plus 10 from the second.
        ui.ShowNextStepBtn(() => calls++);
        Click("/Canvas/UI/NextBtn");
        Assert.Equal(0, calls);
        Wait(0.6f);
        Click("/Canvas/UI/NextBtn");
        Assert.False(ui.btnNext.gameObject.activeSelf);
        ui.ShowNextStepBtn(() => calls += 10);
        Wait(0.6f);
        Click("/Canvas/UI/NextBtn");
        Assert.Equal(11, calls);
        // Two Shine plays match the two clicks that ran a callback.
        Assert.Equal(2, Count("particle Shine play"));
    }

    /// <summary>
    /// The indicator starts at zero scale and grows to full after showProgress. It shows only the
    /// tool it was shown for, so the comb's 0.9 does not appear while the brush is shown, and a
    /// value above 1 shows as 1.
    /// </summary>
    [Fact]
    public void ProgressIndicatorFollowsItsCallsAndEvents()
    {
        LoadLevel(1, "Knot");
        Assert.Equal(Vector3.zero, progress.transform.localScale);
        progress.showProgress("BrushTool");
        progress.setProgress("BrushTool", 0.5f);
        progress.setProgress("CombTool", 0.9f);
        Wait(0.4f);
        Assert.Equal(Vector3.one, progress.transform.localScale);
        Assert.Equal(0.5f, Shown);
        progress.setProgress("BrushTool", 2);
        Assert.Equal(1, Shown);
        Messenger.DispatchEvent("event_show_progress_indicator", "CombTool");
        // Switching to CombTool shows 0, so the 0.9 set while the brush was shown was not kept.
        // The Messenger events switch, set and hide just as the direct calls do.
        Assert.Equal(0, Shown);
        Messenger.DispatchEvent("event_set_progress_indicator_progress", "CombTool", 0.25f);
        Assert.Equal(0.25f, Shown);
        Messenger.DispatchEvent("event_hide_progress_indicator");
        Wait(0.4f);
        Assert.Equal(Vector3.zero, progress.transform.localScale);
    }

    [Fact]
    public void EachHandlerRunsItsSlotToTheEndAndBringsTheToolBackOnce()
    {
        var m = CommonToolLogicManager.Instance;
        // Each case gives the target name, the frames to hold the brush, the handler run on hover,
        // and the slot's expected alpha and displayIndex at the end. Knot expects index -1, and
        // Hair, with three displays, expects index 2, the last.
        var cases = new (string target, int frames, Action<CollisionTriggerTool> handle, float alpha, int index)[]
        {
            ("Knot", 30, t => m.HandleHookTool(t, () => done++), 0, -1),
            ("Dirt", 150, t => m.HandleEraseSlot(t, () => done++), 0, 0),
            ("Hair", 210, t => m.HandleCombHair(t, () => done++), 0, 2),
            ("Paint", 210, t => m.HandleDisplaySlot(t, () => done++), 1, 0),
        };
        foreach (var c in cases)
        {
            done = 0;
            // Each round reloads the level with three displays on the one target, so ui, view and
            // progress refer to the new scene.
            LoadLevel(3, c.target);
            var slot = Find("/" + c.target).GetComponent<Slot>();
            // The paint case starts the slot clear and expects full alpha at the end.
            if (c.alpha == 1) slot.color = Color.clear;
            view.OnBrush = c.handle;
            var flight = new List<float>(); // a hooked display's copy drops off where it hung
            HoldBrush("/" + c.target + "/Col", c.frames, () => { var copy = slot.transform.Find(c.target + "(Clone)"); if (copy) flight.Add(copy.position.x); });
            // All four cases end with the bar full and the done callback run exactly once.
            Assert.Equal((c.alpha, c.index, 1, 1), (slot.color.a, slot.displayIndex, (float)Math.Round(Shown, 2), done));
            Assert.Equal(c.target == "Knot", flight.Count > 0);
            Assert.All(flight, x => Assert.Equal(flight[0], x, 2));
            Assert.Equal(Home, Find(Bar + "BrushTool").transform.position);
        }
        // Four rounds give four shiny sounds and four Shine plays, one per finished slot.
        Assert.True(Saw("sound clip") && Count("sound UI/shiny") == 4 && Count("particle Shine play") == 4);
    }

    /// <summary>
    /// The pointer stays 20 units off the collider's screen position, yet the brush is expected at
    /// the target's x = 1 playing "use". After release it plays "idle", returns Home and calls done
    /// once.
    /// </summary>
    [Fact]
    public void MoveToTargetPlaysTheToolThenBringsItBack()
    {
        LoadLevel(1, "Knot");
        var brush = Find(Bar + "BrushTool");
        var anim = Kit.Armature(Kit.Go("Anim", brush.transform), ("use", 0.5f), ("idle", 1));
        view.OnBrush = t => CommonToolLogicManager.Instance.HandleMoveToTargetAndPlayAnimation(t, () => done++, "use", "idle");
        EngineHost.PointerDown(brush);
        EngineHost.RunFrame();
        EngineHost.PointerMove(EngineHost.ScreenPosition(Find("/Knot/Col")) + new Vector3(20, 20, 0));
        Wait(0.3f);
        // The hover handler ran once, though the pointer stayed over the target for 0.3 s.
        Assert.Single(view.Got);
        Assert.Equal(1, brush.transform.position.x, 2);
        Assert.Equal("use", anim.currentAnimationName);
        EngineHost.PointerUp();
        Wait(1);
        Assert.Equal("idle", anim.currentAnimationName);
        Assert.Equal(Home, brush.transform.position);
        Assert.Equal(1, done);
    }

    /// <summary>
    /// With two targets on one tool, each finished hook reports its own slot name, and progress
    /// goes up by halves.
    /// </summary>
    [Fact]
    public void ToolWithTwoTargetsRunsEachDoneCallbackOnce()
    {
        LoadLevel(1, "Knot1", "Knot2");
        var dones = new List<string>();
        // The slot name is read at hover time from the collider's parent, so each callback is tied
        // to the slot that was hovered.
        view.OnBrush = t => { var n = t.currentCollider.transform.parent.name; CommonToolLogicManager.Instance.HandleHookTool(t, () => dones.Add(n)); };
        HoldBrush("/Knot1/Col", 30);
        Assert.Equal(0.5f, Shown, 2);
        Drag(Bar + "BrushTool", "/Canvas/UI");
        Wait(1);
        HoldBrush("/Knot2/Col", 30);
        // The second target takes the bar from 0.5 to 1.
        Assert.Equal(1, Shown, 2);
        Assert.Equal(new[] { "Knot1", "Knot2" }, dones);
    }
}
