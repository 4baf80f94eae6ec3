// Level2: choose the cook or the machine game; the cook game's microwave, mould, filling, capsule, eggs and decorations.
using System;
using Bone2D;
using Level2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // flavours, normal and senior capsules, hats (tire_1: 1-10, tire_11: 11-17, tire_21: 18-), tags (pendant_6: 1-10, pendant_19: 11-), wraps
    const int L2Flavors = 4, L2Normals = 24, L2Seniors = 3, L2Hats = 20, L2Tags = 15, L2Wraps = 8;

    /// <summary>
    /// Only the Level2 scene is registered here; its prefabs are built inline by BuildLevel2.
    /// </summary>
    static partial void RegisterLevel2() => EngineHost.RegisterScene("Level2", BuildLevel2);

    static void BuildLevel2()
    {
        Kit.Camera();
        var canvas = Kit.Canvas();
        var page = Kit.Go("LevelPageManager").AddComponent<LevelPageManager>();
        // f4 and f6 keep the default particle settings and start inactive. f5, f7 and
        // quanpingsmall are 1 s bursts that wait for Play.
        page.f4Particle = Kit.Particles("f4", page.transform);
        page.f4Particle.gameObject.SetActive(false);
        page.f5Particle = Kit.Burst("f5", page.transform, 1);
        page.f6Particle = Kit.Particles("f6", page.transform);
        page.f6Particle.gameObject.SetActive(false);
        page.f7Particle = Kit.Burst("f7", page.transform, 1);
        page.quanpingsmallParticle = Kit.Burst("quanpingsmall", page.transform, 1);

        var view = Kit.Go("GameView").AddComponent<GameViewController>();
        page.baseGameViewController = view;
        view.chooseParticle = Kit.Burst("ChooseParticle", view.transform, 1);
        var select = Kit.UI("SelectPanel", canvas, 0, 0, 1280, 720);
        view.selectPanel = select;
        // At x -800 and 800 the two buttons sit beyond the edges of the 1280-wide canvas. They
        // pass 0 for the cook game and 1 for the machine game.
        view.leftButton = (RectTransform)Kit.Button("CookBtn", select, () => view.SelectGame(0), -800, 0).transform;
        view.rightButton = (RectTransform)Kit.Button("MachineBtn", select, () => view.SelectGame(1), 800, 0).transform;
        select.gameObject.SetActive(false);

        // the cook game: its world part under GameView (half scale), its panels and tools in the Canvas
        var cook = Kit.Go("CookGame", view.transform).AddComponent<CookGame>();
        cook.transform.localScale = Vector3.one * 0.5f;
        cook.bgm = Resources.Load<AudioClip>("Music/cook");
        view.cookGame = cook;
        view.machineGame = BuildMachineGame(view.transform);
        var cui = Kit.UI("CookUI", canvas, 0, 0, 1280, 720);
        var w = cook.transform;

        var fp = cook.flavorPanel = Kit.UI("FlavorPanel", cui, 0, 0, 1280, 720);
        var fc = Kit.UI("Container", fp, -800, 0, 1000, 600);
        // The shelf content sits 400 px below its 400-high viewport.
        var shelf = Kit.UI("Content", Kit.UI("Viewport", Kit.UI("ShelfView", fc, 0, 40, 900, 400), 0, 0, 900, 400), 0, -400, 900, 400);
        for (int i = 0; i < L2Flavors; i++)
        {
            // Copying the loop variable gives each button its own flavour. A lambda capturing i
            // would read the shared variable after the loop ends, which is 4.
            int f = i;
            // The four flavour buttons are 220 px apart, at x -330, -110, 110 and 330.
            Kit.Button("Flavor" + i, shelf, () => cook.SelectFlavor(f), -330 + 220 * i, 0);
        }
        cook.confirmButton = L2Touch("ConfirmButton", fc, 0, -230, 200, 100, cook.OnConfrimButtonClick);
        // At zero scale the confirm button cannot be seen until something scales it up.
        cook.confirmButton.transform.localScale = Vector3.zero;
        fp.gameObject.SetActive(false);

        // microwave: child 0 door, 1 inside (the chocolate's target), 2 lit while it works
        var mw = Kit.Go("Micwave", w, -10, 0);
        cook.micwave = mw.transform;
        L2Arm(mw, "standby", "open", "work");
        // Creation order gives the indexes from the comment above: door is child 0, Inside 1 and
        // Work 2, followed by DoorTouch and MicwaveTouch. Adding a child before them shifts those
        // indexes.
        cook.micwaveDoor = Kit.Slot("door", mw.transform, 2, 0);
        // The same 2 x 1.6 box is both the chocolate tool's only target and micwaveCollider.
        var inside = L2Box("Inside", mw.transform, 0.3f, -0.2f, 2, 1.6f);
        cook.micwaveCollider = inside.transform;
        Kit.Go("Work", mw.transform).SetActive(false);
        // Only the door touch starts active; the microwave touch is created inactive.
        cook.doorTouch = L2Touch("DoorTouch", mw.transform, 1.2f, 0, 1, 2, cook.OpenDoor).transform;
        cook.micwaveTouch = L2Touch("MicwaveTouch", mw.transform, 0, 0, 3, 2, cook.OnMicwaveClick, false).transform;
        mw.SetActive(false);
        var choc = cook.chocolateTool = L2Tool("ChocolateTool", cui, 800, -100, new[] { inside }, cook.OnChocolateHover, "standby", "in", "melt");
        // GetChild(0) is the armature object that L2Tool creates first, so both chocolate slots
        // move with the tool's animation.
        cook.chocolate1Slot = Kit.Slot("chocolate1", choc.GetChild(0), L2Flavors);
        cook.chocolate2Slot = Kit.Slot("chocolate2", choc.GetChild(0), L2Flavors);
        // The chocolate tool starts with dragging turned off, unlike the brush and bowl tools.
        choc.GetComponent<UGUIDrag>().enabled = false;

        var syrup = Kit.Go("Syrup", w, -2.87f, 0);
        cook.syrup = syrup.transform;
        L2Arm(syrup, "standby", "brush1", "brush2");
        cook.syrup1Slot = Kit.Slot("syrupSlot1", syrup.transform, L2Flavors);
        cook.syrup2Slot = Kit.Slot("syrupSlot2", syrup.transform, L2Flavors);
        cook.syrupCenter = Kit.Go("Center", syrup.transform).transform;
        // The two dip boxes are the same 2 x 1.6 box at the syrup's centre.
        var dips = new[] { L2Box("syrup1", syrup.transform, 0, 0, 2, 1.6f), L2Box("syrup2", syrup.transform, 0, 0, 2, 1.6f) };
        syrup.SetActive(false);

        var mould = Kit.Go("Mould", w, -10, 1);
        cook.mould = mould.transform;
        Kit.Go("mould", Kit.Go("slots", mould.transform).transform);
        cook.mouldMain = Kit.Go("Main", mould.transform).transform;
        // Each mould half is an invisible slot (alpha 0) with a 1.8 x 2 collider, which is what
        // the brush tool is brought over.
        Slot Half(string name, float x)
        {
            var s = Kit.Slot(name, cook.mouldMain, L2Flavors);
            s.transform.localPosition = new Vector3(x, 0, 0);
            s.color = new Color(1, 1, 1, 0);
            s.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.8f, 2);
            return s;
        }
        cook.mouldLSlot = Half("mould_L", -1);
        cook.mouldRSlot = Half("mould_R", 1);
        // The click targets cover the halves exactly, at x -1 and 1 with the same 1.8 x 2 size,
        // and start inactive.
        cook.mouldLClick = L2Touch("LClick", cook.mouldMain, -1, 0, 1.8f, 2, cook.OnMouldLClick, false).transform;
        cook.mouldRClick = L2Touch("RClick", cook.mouldMain, 1, 0, 1.8f, 2, cook.OnMouldRClick, false).transform;
        cook.mouldBody = Kit.Go("Body", mould.transform).transform;
        cook.mouldClick = L2Touch("Click", mould.transform, 0, 0, 4, 2.5f, cook.OnMouldClick, false).transform;
        cook.chooseTip = Kit.Go("ChooseTip", mould.transform, 0, 2).transform;
        cook.chooseTip.gameObject.SetActive(false);
        mould.SetActive(false);
        var brush = cook.brushTool = L2Tool("BrushTool", cui, 800, 100,
            new[] { dips[0], dips[1], cook.mouldLSlot.GetComponent<Collider2D>(), cook.mouldRSlot.GetComponent<Collider2D>() },
            cook.OnBrushToolHover, "standby", "dip", "idle", "brush");
        cook.brushSlot = Kit.Slot("brush", brush.GetChild(0), L2Flavors);
        var progress = cook.progress = Kit.UI("ProgressIndicator", cui, 0, 300, 400, 40).gameObject.AddComponent<ProgressIndicator>();
        // The bar is the same 400 x 40 size as the indicator.
        progress.bar = Kit.UI("bar", progress.transform, 0, 0, 400, 40);

        var fill = Kit.Go("Filling", w, 6, -1);
        cook.filling = fill.transform;
        L2Arm(fill, "pour", "show", "tap1", "tap2", "tap3");
        cook.fillingSlot1 = Kit.Slot("filling1", fill.transform, L2Flavors);
        cook.fillingSlot2 = Kit.Slot("filling2", fill.transform, L2Flavors);
        // The "pos" marker sits 1.5 units above the filling.
        Kit.Go("pos", fill.transform, 0, 1.5f);
        var fillTarget = L2Box("FillingCollider", fill.transform, 0, 0, 3, 2);
        cook.bowlClick = L2Touch("BowlClick", fill.transform, 0, 0, 3, 2, cook.onBowlClick, false).transform;
        fill.SetActive(false);
        // The bowl has a single target, the 3 x 2 box that also matches the size of the bowl
        // click.
        var bowl = cook.bowlTool = L2Tool("BowlTool", cui, 800, -50, new[] { fillTarget }, cook.OnBowlToolHover, "standby", "move", "tilt", "back", "pour");
        cook.bowlSlot1 = Kit.Slot("bowl1", bowl.GetChild(0), L2Flavors);
        cook.bowlSlot2 = Kit.Slot("bowl2", bowl.GetChild(0), L2Flavors);

        // capsule: the half egg (flavour) with the chosen capsule (normal 0-23, senior 24-)
        var cap = Kit.Go("Capsule", w, 8, -5.5f);
        cook.capsule = cap.transform;
        L2Arm(cap, "in", "standby", "close1", "close2", "close");
        cook.capsuleSlot = Kit.Slot("capsule", cap.transform, L2Flavors);
        // With 24 + 3 = 27 displays, the choose slot starts at -1.
        cook.capsuleChooseSlot = Kit.Slot("choose", cap.transform, L2Normals + L2Seniors, -1);
        cook.capsuleClick = L2Touch("CapsuleClick", cap.transform, 0, 0, 3, 3, cook.onCapsuleClick, false).transform;
        cap.SetActive(false);
        var cp = cook.capsulePanel = Kit.UI("CapsulePanel", cui, 0, 0, 1280, 720);
        Kit.Image("Mask", cp, 0, 0, 1280, 720).gameObject.SetActive(false);
        var cc = Kit.UI("Content", Kit.UI("Container", cp, 0, 0, 1280, 720), 0, 600, 1000, 500);
        cook.selectCapsuleImage = Kit.Image("Selected", cc, -100, 0);
        cook.selectCapsuleImage.gameObject.AddComponent<UITouchScale>();
        L2Touch("DropButton", cc, 100, 0, 100, 100, cook.OnCapsuleDropButtonClick).GetComponent<Image>().color = Color.gray;
        // The tuple gives each row its object name, the sprite and button name part, and its
        // button count.
        foreach (var (row, kind, count) in new[] { ("Normal", "normal", L2Normals), ("Surprise", "senior", L2Seniors) })
        {
            // The rows sit at y -150 (normal) and -280 (surprise). Each content is 3000 wide and
            // shifted 1110 px left.
            var content = Kit.UI("Content", Kit.UI("Viewport", Kit.UI(row, cc, 0, row == "Normal" ? -150 : -280, 1000, 120), 0, 0, 1000, 120), -1110, -25, 3000, 120);
            for (int i = 1; i <= count; i++)
            {
                // b is declared inside the loop, so each click listener reports its own button.
                // Buttons are numbered from 1 and placed at x = 110 * i.
                var b = Kit.Button("capsule_" + kind + i, content, null, 110 * i, 0);
                // The sprite path is built from the kind and number, for example
                // "Capsule/capsule_normal1".
                b.GetComponent<Image>().sprite = Resources.Load<Sprite>("Capsule/capsule_" + kind + i);
                b.onClick.AddListener(() => cook.OnSelectCapsule(b.gameObject));
            }
        }
        cp.gameObject.SetActive(false);

        var eggs = Kit.Go("Eggs", w, 12, 0);
        cook.eggs = eggs.transform;
        L2Arm(eggs, "standby", "done", "magic");
        cook.eggsSlot1 = Kit.Slot("egg1", eggs.transform, L2Flavors);
        cook.eggsSlot2 = Kit.Slot("egg2", eggs.transform, L2Flavors);
        cook.eggsSlot3 = Kit.Slot("egg3", eggs.transform, L2Flavors);
        cook.eggsClick = L2Touch("EggsClick", eggs.transform, 0, 0, 4, 3, cook.OnEggsClick, false).transform;
        eggs.SetActive(false);

        // decorations: the egg's hat and tag slots, the packing armature, and the panel (children 0-2 its buttons)
        var deco = Kit.Go("decoration", w);
        cook.decorationArmature = deco.transform;
        var slots = Kit.Go("slots", deco.transform).transform;
        // The three hat slots divide L2Hats as 10 + 7 + 3, and the tag slots divide L2Tags as 10 +
        // 5. All of them start at -1.
        cook.tire1Slot = Kit.Slot("tire_1", slots, 10, -1);
        cook.tire11Slot = Kit.Slot("tire_11", slots, 7, -1);
        cook.tire21Slot = Kit.Slot("tire_21", slots, L2Hats - 17, -1);
        cook.pendant6Slot = Kit.Slot("pendant_6", slots, 10, -1);
        cook.pendant19Slot = Kit.Slot("pendant_19", slots, L2Tags - 10, -1);
        deco.SetActive(false);
        var pack = Kit.Go("PackingEggs", w);
        // The packing armature goes straight into packingEggs, and its egg and wrap slots each
        // have one display per wrap.
        cook.packingEggs = L2Arm(pack, "pack", "wrap", "standby");
        cook.eggSlot = Kit.Slot("egg", pack.transform, L2Wraps, -1);
        cook.wrapSlot = Kit.Slot("wrap", pack.transform, L2Wraps, -1);
        pack.SetActive(false);
        var dp = cook.decoraPanel = Kit.UI("DecoraPanel", cui, 0, 0, 1280, 720);
        string[] kinds = { "hat", "tag", "wrap" };
        int[] counts = { L2Hats, L2Tags, L2Wraps };
        for (int i = 0; i < 3; i++)
        {
            int k = i;
            // k is a per-iteration copy, so the hat, tag and wrap buttons pass 0, 1 and 2. They
            // sit at x -150, 0 and 150 at y 420.
            Kit.Button(kinds[i] + "Btn", dp, () => cook.OnDecoraBtnClick(k), -150 + 150 * i, 420);
        }
        // The board starts 1400 px left of centre.
        cook.bord = Kit.UI("Bord", dp, -1400, -250, 1280, 200);
        cook.decoraContent = Kit.UI("Content", cook.bord, 0, 0, 1280, 200);
        cook.bord.gameObject.SetActive(false);
        cook.decorations = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            // Each kind gets its own 3000-wide row of buttons: 20 hats, 15 tags or 8 wraps.
            var row = cook.decorations[i] = Kit.UI(kinds[i], dp, 0, 0, 3000, 120);
            for (int n = 1; n <= counts[i]; n++)
            {
                // Buttons are numbered from 1 at x = 1100 + 110 * n, so the first sits at 1210.
                var b = Kit.Button("decorate_" + n, row, null, 1100 + 110 * n, 0);
                b.onClick.AddListener(() => cook.SelectDecora(b.gameObject));
            }
            row.gameObject.SetActive(false);
        }
        dp.gameObject.SetActive(false);
        // Everything under the cook game and the view has been built before these are switched
        // off, so the scene starts with the whole game view inactive.
        cook.gameObject.SetActive(false);
        view.gameObject.SetActive(false);

        page.baseGameUIController = Kit.LevelUI<GameUIController>(canvas);
    }

    static Armature L2Arm(GameObject go, params string[] anims)
    {
        // An empty name list leaves the armature with no animations.
        var a = Kit.Armature(go);
        // Every animation in the Level2 armatures lasts 0.5 s, and each index follows the order of
        // the names passed in.
        foreach (var n in anims) a.animations.Add(new Armature.AnimationData(n, 0.5f));
        return a;
    }

    static Collider2D L2Box(string name, Transform parent, float x, float y, float w, float h)
    {
        // The box goes on a plain object. It is returned as its Collider2D so it can be listed
        // directly among a tool's targets.
        return Kit.Box(Kit.Go(name, parent, x, y).transform, w, h).GetComponent<Collider2D>();
    }

    // A tap target as the scene has it: an image with UITouchScale bound to the handler.
    static UITouchScale L2Touch(string name, Transform parent, float x, float y, float w, float h, UnityAction onTap, bool active = true)
    {
        var rt = Kit.UI(name, parent, x, y, w, h);
        rt.gameObject.AddComponent<Image>();
        var touch = rt.gameObject.AddComponent<UITouchScale>();
        touch.onTouchClick.AddListener(onTap);
        // The handler is bound before the object is deactivated, so it is already in place when
        // the target is switched on.
        rt.gameObject.SetActive(active);
        return touch;
    }

    // A drag tool (hidden): child 0 its armature, UGUIDrag with a trigger point, CollisionTriggerTool over the targets.
    static RectTransform L2Tool(string name, Transform parent, float x, float y, Collider2D[] targets, Action<CollisionTriggerTool> onHover, params string[] anims)
    {
        var rt = Kit.UI(name, parent, x, y, 160, 160);
        // Child 0 is the armature, named after the tool without "Tool", for example "Brush".
        // Callers rely on GetChild(0) to reach it.
        L2Arm(Kit.UI(name.Replace("Tool", ""), rt, 0, 0, 160, 160).gameObject, anims);
        var drag = rt.gameObject.AddComponent<UGUIDrag>();
        // The trigger point is a 10 x 10 rect 20 px below the tool's centre.
        drag.triggerPos = Kit.UI("TriggerPos", rt, 0, -20, 10, 10);
        var tool = rt.gameObject.AddComponent<CollisionTriggerTool>();
        tool.colliders = targets;
        // The lambda captures the tool, so the handler receives the tool whose hover fired.
        tool.onHoverCollisionsEvt.AddListener(() => onHover(tool));
        rt.gameObject.SetActive(false);
        return rt;
    }
}
