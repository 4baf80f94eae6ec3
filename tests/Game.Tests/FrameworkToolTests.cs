/*
 * Tests the framework's smaller components one at a time, each built from bare objects on the
 * camera and canvas the constructor creates. They cover GameIndicatior's Messenger events, the
 * director's pause counting, UI pop-in effects, the eye that follows the pointer, the logo tap,
 * SperateTool, touch and sprite press scaling, a slide gesture, trigger tools and
 * ToolTargetSetting. Sprite makes a named sprite with a 1x1 box collider for the tests that need
 * world-space hits. Results are read from transforms, counters and the Printed sound and particle
 * lines after timed waits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameIndicatior;

// Indicators, pause, effects and the small components, on objects built as a scene holds them.
public class FrameworkToolTests : EngineTest
{
    /// <summary>
    /// Counts its pause and resume callbacks so the test can see how nested events combine.
    /// </summary>
    class LevelDirector : Director
    {
        public int paused, resumed;
        public override void OnDirectorPause() => paused++;
        public override void OnDirectorResume() => resumed++;
    }

    readonly Transform canvas;

    /// <summary>
    /// Each test gets its own camera and canvas; the base constructor has already reset the engine
    /// by now.
    /// </summary>
    public FrameworkToolTests()
    {
        Kit.Camera();
        canvas = Kit.Canvas();
    }

    /// <summary>
    /// A sprite with a 1x1 box collider at (x, 0), so pointer and trigger tests can hit it.
    /// </summary>
    static GameObject Sprite(string name, float x)
    {
        var go = Kit.Go(name, null, x, 0);
        go.AddComponent<SpriteRenderer>();
        Kit.Box(go.transform, 1, 1);
        return go;
    }

    [Fact]
    public void GameIndicatiorShowsHandsAndPlaysParticlesOnItsEvents()
    {
        var gi = Kit.UI("GameIndicatior", canvas, 0, 0, 1280, 720).gameObject.AddComponent<GameIndicatior>();
        Messenger.DispatchEvent(EVENT_SHOW_TAP, new Vector3(1, 2, 0));
        // Child 0 is read as the tap hand; it moves to the position sent with the event and shows
        // again on the next show event.
        var tap = gi.transform.GetChild(0);
        Assert.Equal(new Vector3(1, 2, 0), tap.position);
        Messenger.DispatchEvent(EVENT_HIDE_TAP);
        Assert.False(tap.gameObject.activeSelf);
        Messenger.DispatchEvent(EVENT_SHOW_TAP, new Vector3(-1, 0, 0));
        Assert.True(tap.gameObject.activeSelf);
        Assert.Equal(-1, tap.position.x);

        // With true, the lean hand is mirrored to x scale -1, and after half a second it has
        // rocked to between 9 and 10 degrees.
        Messenger.DispatchEvent(EVENT_SHOW_LEAN, new Vector3(2, 0, 0), true);
        var lean = gi.transform.GetChild(1);
        Assert.Equal(-1, lean.localScale.x);
        Wait(0.5f);
        Assert.InRange(lean.localEulerAngles.z, 9, 10.01f);
        Messenger.DispatchEvent(EVENT_HIDE_LEAN);
        Assert.False(lean.gameObject.activeSelf);

        // A star plays a sound and two particle systems. By 1.6 s its child is inactive again, and
        // a second star plays Stars again.
        Messenger.DispatchEvent(EVENT_SHOW_STAR, Vector3.zero);
        Assert.True(Saw("sound Sounds/Magic zing") && Saw("particle Stars play") && Saw("particle Glow play"));
        Wait(1.6f);
        Assert.False(gi.transform.GetChild(2).gameObject.activeSelf);
        Messenger.DispatchEvent(EVENT_SHOW_STAR, Vector3.zero);
        Assert.Equal(2, Count("particle Stars play"));

        // Two eat events in a row are expected to give one play; a third, 1.1 s later, gives the
        // second.
        Messenger.DispatchEvent(EVENT_SHOW_EAT_PARTICLE, Vector3.zero);
        Messenger.DispatchEvent(EVENT_SHOW_EAT_PARTICLE, Vector3.zero);
        Assert.Equal(1, Count("particle EatParticle(Clone) play"));
        Wait(1.1f);
        Messenger.DispatchEvent(EVENT_SHOW_EAT_PARTICLE, Vector3.zero);
        Assert.Equal(2, Count("particle EatParticle(Clone) play"));

        // Once disabled, the indicator no longer acts on events, so the hide leaves the tap hand
        // active.
        gi.enabled = false;
        Messenger.DispatchEvent(EVENT_HIDE_TAP);
        Assert.True(tap.gameObject.activeSelf);
    }

    /// <summary>
    /// Pauses nest. Two pauses and one resume give one pause callback and no resume. The second
    /// resume ends the nesting and resumes, and a later pause counts again, giving (2, 1).
    /// </summary>
    [Fact]
    public void DirectorPausesOnceForNestedPausesAndResumesWithTheLast()
    {
        var director = Kit.Go("Director").AddComponent<LevelDirector>();
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Messenger.DispatchEvent(Director.EVENT_RESUME);
        Assert.Equal((1, 0), (director.paused, director.resumed));
        Messenger.DispatchEvent(Director.EVENT_RESUME);
        Messenger.DispatchEvent(Director.EVENT_PAUSE);
        Assert.Equal((2, 1), (director.paused, director.resumed));
    }

    [Fact]
    public void UIEffectsPopInAndDisAppearUIHidesTheEnabledOnes()
    {
        // Each effect is a canvas image with its own show delay and a 0.5 s disappear delay.
        UIEffect Make(string name, float delay, bool disappear)
        {
            var e = Kit.Image(name, canvas).gameObject.AddComponent<UIEffect>();
            e.delay = delay;
            e.disappearDelay = 0.5f;
            e.showDisAppearEffect = disappear;
            return e;
        }
        // Late waits 0.3 s before popping in, so it is still at zero scale at 0.2 s and at full
        // scale by 0.9 s.
        var late = Make("Late", 0.3f, true);
        var kept = Make("Kept", 0, false);
        var off = Make("Off", 0, true);
        off.enabled = false;
        var ends = new List<string>();
        late.OnShowEnd += () => ends.Add("shown");
        late.OnDisAppearEnd += () => ends.Add("gone");
        Wait(0.2f);
        Assert.Equal(Vector3.zero, late.transform.localScale);
        Wait(0.7f);
        Assert.Equal(Vector3.one, late.transform.localScale);
        Assert.Equal(Vector3.one, kept.transform.localScale);
        // Only enabled effects with the disappear flag shrink. Late waits its 0.5 s delay, so it
        // is still full at 0.4 s and gone by 1.1 s. Kept, with the flag off, and Off, which is
        // disabled, stay at scale one.
        Effect.DisAppearUI();
        Wait(0.4f);
        Assert.Equal(Vector3.one, late.transform.localScale);
        Wait(0.7f);
        Assert.Equal(Vector3.zero, late.transform.localScale);
        Assert.Equal(Vector3.one, kept.transform.localScale);
        Assert.Equal(Vector3.one, off.transform.localScale);
        // Late's show and disappear events each fired once, in that order.
        Assert.Equal(new[] { "shown", "gone" }, ends);
    }

    [Fact]
    public void EyeFollowsTheHeldPointerWithinItsEllipseAndComesBack()
    {
        // A pointer held at (5, 5) is expected to push each axis of the eye's local offset to its
        // radius, giving (0.5, 0.2).
        var eye = Kit.Go("Eye").AddComponent<EyeFollowMouse>();
        eye.radiusX = 0.5f;
        eye.radiusY = 0.2f;
        EngineHost.PointerDown(Kit.Go("Finger", null, 5, 5));
        Wait(3);
        Assert.Equal(0.5f, eye.transform.localPosition.x, 2);
        Assert.Equal(0.2f, eye.transform.localPosition.y, 2);
        EngineHost.PointerUp();
        Wait(1);
        // After release the eye returns to its centre, zero to three places.
        Assert.Equal(0, eye.transform.localPosition.magnitude, 3);

        eye.transform.SetParent(Kit.Go("Face", null, 10, 0).transform, false); // on a face, it looks left at a point left of it
        EngineHost.PointerDown(Kit.Go("Left", null, 5, 0));
        Wait(3);
        Assert.Equal(-0.5f, eye.transform.localPosition.x, 2);
        EngineHost.PointerUp();
    }

    [Fact]
    public void LogoSquashesAndIgnoresTapsUntilDone()
    {
        var logo = Kit.Image("Logo", canvas).gameObject.AddComponent<LogoController>();
        // The first tap squashes the logo, wider and shorter, and plays one button sound. A tap
        // during the squash is ignored; after half a second the logo is back at scale one, and a
        // tap sounds again.
        Wait(0.1f);
        Click("/Canvas/Logo");
        Wait(0.1f);
        Assert.True(logo.transform.localScale.x > 1 && logo.transform.localScale.y < 1);
        Click("/Canvas/Logo");
        Assert.Equal(1, Count("sound button"));
        Wait(0.5f);
        Assert.Equal(Vector3.one, logo.transform.localScale);
        Click("/Canvas/Logo");
        Assert.Equal(2, Count("sound button"));
    }

    /// <summary>
    /// Rounds to one decimal so animated positions and angles can be compared exactly.
    /// </summary>
    static float R(float v) => (float)System.Math.Round(v, 1);

    [Fact]
    public void SperateToolPicksPutsMovesUsesAndResets()
    {
        var tool = Kit.UI("Sperate", canvas).gameObject.AddComponent<SperateTool>();
        RectTransform left = tool.left = Kit.UI("Left", tool.transform), right = tool.right = Kit.UI("Right", tool.transform);
        int calls = 0;
        (float, float, float, float, int) State() => (R(left.anchoredPosition.x), R(right.anchoredPosition.x), R(left.localEulerAngles.z), R(right.localEulerAngles.z), calls);
        // Pick and then move to target: after 0.6 s the halves sit at -38 and 38, the right one
        // turned 180 degrees, and the move callback has run once.
        tool.OnPick();
        tool.OnMoveToTarget(() => calls++);
        Wait(0.6f);
        Assert.Equal((-38f, 38f, 0f, 180f, 1), State());
        tool.OnPut();
        // OnUse's callback has not run within 2 s. By 2.6 s it has, with the halves at -118 and
        // 118, turned to 123.5 and 55.7 degrees.
        tool.OnUse(() => calls++);
        Wait(2);
        Assert.Equal(1, calls);
        Wait(0.6f);
        Assert.Equal((-118f, 118f, 123.5f, 55.7f, 2), State());
        tool.OnPick();
        Wait(0.6f);
        // Reset brings the halves back to x = 0 but keeps their rotations, and runs no callback.
        tool.OnReset();
        Wait(0.6f);
        Assert.Equal((0f, 0f, 123.5f, 55.7f, 2), State());
    }

    [Fact]
    public void TouchToolAnswersOnlyWhileItsTouchIsEnabled()
    {
        var touch = Kit.UI("Spoon", canvas).gameObject.AddComponent<TouchTool>();
        Kit.Image("Icon", touch.transform).gameObject.AddComponent<UITouchScale>();
        int downs = 0;
        touch.OnTouchDown.AddListener(() => downs++);
        Wait(0.1f);
        // A click before touch is enabled is not counted, a click while enabled counts, and a
        // click after disabling does not. Disabling also turns off the icon image's raycast
        // target.
        Click("/Canvas/Spoon/Icon");
        touch.SetTouchEnable(true);
        Click("/Canvas/Spoon/Icon");
        touch.SetTouchEnable(false);
        Click("/Canvas/Spoon/Icon");
        Assert.Equal(1, downs);
        Assert.False(touch.GetComponentInChildren<Image>().raycastTarget);
    }

    [Fact]
    public void SpriteTouchScaleGrowsWhilePressedOnlyWhenEnabled()
    {
        var sprite = Sprite("Egg", 0).AddComponent<SpriteTouchScale>();
        EngineHost.PointerDown(sprite.gameObject);
        // Pressed, the sprite grows to 1.1 scale within 0.2 s and returns to one on release; once
        // disabled, a press leaves it at one.
        Wait(0.2f);
        Assert.Equal(1.1f, sprite.transform.localScale.x, 3);
        EngineHost.PointerUp();
        Wait(0.2f);
        Assert.Equal(Vector3.one, sprite.transform.localScale);
        sprite.enabled = false;
        EngineHost.PointerDown(sprite.gameObject);
        Wait(0.2f);
        Assert.Equal(Vector3.one, sprite.transform.localScale);
    }

    [Fact]
    public void SlideTriggerGestureFinishesWhenDraggedOntoItsTarget()
    {
        var from = Sprite("Knife", -3);
        from.AddComponent<SpriteDrag>();
        var listener = from.AddComponent<SpriteDragHoverListener>();
        var gesture = Kit.Go("Gesture").AddComponent<SlideTriggerGesture>();
        gesture.dragFrom = listener;
        gesture.dragTo = Sprite("Line", 3).GetComponent<Collider2D>();
        int finished = 0;
        gesture.OnFinished += g => finished++;
        Wait(0.1f);
        // With the gesture disabled, the drag leaves the knife at x = -3. Once enabled, the drag
        // onto the line moves it to x = 3, fades it to alpha 0 and finishes once.
        gesture.SetDragEnable(false);
        Drag("/Knife", "/Line");
        Assert.Equal(-3, from.transform.position.x);
        gesture.SetDragEnable(true);
        Drag("/Knife", "/Line");
        Wait(0.5f);
        Assert.Equal(3, from.transform.position.x, 3);
        Assert.Equal(0, from.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(1, finished);
    }

    [Fact]
    public void TriggerToolAndTargetTellOnlyOfTheirColliders()
    {
        // The tool lists only the plate as a collider; the cup reports through its own
        // TriggerTarget.
        var tool = Sprite("Sponge", -3).AddComponent<SpriteTriggerTool>();
        var plate = Sprite("Plate", 0);
        var cup = Sprite("Cup", 3);
        tool.colliders.Add(plate.GetComponent<Collider2D>());
        var events = new List<string>();
        tool.onTriggerEnter.AddListener(() => events.Add("enter"));
        tool.onTriggerStay.AddListener(() => events.Add("stay"));
        tool.onTriggerExit.AddListener(() => events.Add("exit"));
        cup.AddComponent<TriggerTarget>().OnTriggerEnter += c => events.Add("cup " + c.name);
        // Positions 3, 0, 0 and -3 put the sponge on the cup, on the plate for two frames, then
        // off. The cup reports the sponge; the tool reports enter, stay and exit only for the
        // plate and ends with no current collider.
        foreach (var x in new[] { 3f, 0f, 0f, -3f })
        {
            tool.transform.position = new Vector3(x, 0, 0);
            EngineHost.RunFrame();
        }
        Assert.Equal(new[] { "cup Sponge", "enter", "stay", "exit" }, events);
        Assert.Null(tool.currentCollider);
    }

    [Fact]
    public void ToolTargetSettingListsTargetsAndBindsToolsByName()
    {
        var bar = Kit.UI("FirstBar", canvas);
        var drags = new[] { "HookTool", "CombTool" };
        foreach (var n in drags) Kit.UI(n, bar).gameObject.AddComponent<UGUIDrag>().gameObject.AddComponent<CollisionTriggerTool>();
        // Each target is a box collider with an Arrow child under its own "Slot" parent, and Hair
        // appears twice.
        foreach (var n in new[] { "Knot1", "Knot2", "Hair", "Hair" })
        {
            var col = Kit.Box(Kit.Go(n, Kit.Go(n + "Slot").transform).transform, 1, 1);
            Kit.Go("Arrow", col);
        }
        Kit.Box(Kit.Go("Floor").transform, 1, 1); // a collider on a root object
        var setting = Kit.Go("Setting").AddComponent<ToolTargetSetting>();
        setting.toolTargetNames = new string[0]; // as the inspector leaves it
        setting.startCheck = true;
        // With startCheck set, one frame fills tools with the two first-bar drag tools and targets
        // with all five colliders. The checked names list each name once, Hair a single time and
        // Floor included, and toolTargetNames is resized to one entry per tool.
        EngineHost.RunFrame();
        Assert.Equal(drags, System.Array.ConvertAll(setting.tools, t => t.name));
        Assert.Equal(5, setting.targets.Length);
        Assert.Equal(new[] { "Knot1", "Knot2", "Hair", "Floor" }, setting.checkedToolTargetNames);
        Assert.Equal(2, setting.toolTargetNames.Length);
        // Naming the hook's target "Knot" binds it to Knot1 and Knot2, with one dragging tip each.
        // The comb, left without a name, gets no colliders.
        setting.toolTargetNames[0] = "Knot";
        setting.startSetupToolsTarget = true;
        EngineHost.RunFrame();
        var hook = setting.tools[0].GetComponent<CollisionTriggerTool>();
        Assert.Equal(new[] { "Knot1", "Knot2" }, System.Array.ConvertAll(hook.colliders, c => c.name));
        Assert.Equal(2, hook.draggingTips.Length);
        Assert.Empty(setting.tools[1].GetComponent<CollisionTriggerTool>().colliders);
        // The setting object is renamed and prints its completion line.
        Assert.Equal("[ToolTargetSetting]", setting.name);
        Assert.True(Saw("Target设置完成!"));
    }
}
