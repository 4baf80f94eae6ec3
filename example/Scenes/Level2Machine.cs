// Level2's egg machine game, as the Level2 scene holds it: eggs, capsule panel and tool, machine, cover, flavours, decorations.
using System.Linq;
using Bone2D;
using Level2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // flavours; capsules 0-23 normal, 24-29 senior; hats, tags and wraps as Level3 shows them
    const int Level2MFlavors = 5, Level2MSeniors = 6;

    // Builds the MachineGame under parent (inactive until SelectGame(1)); world art in world units, its panels in a canvas of pixels.
    public static MachineGame BuildMachineGame(Transform parent)
    {
        // The root is made with no parent and is moved under parent only at the end, after every
        // child exists.
        var root = Kit.Go("MachineGame").transform;
        var m = root.gameObject.AddComponent<MachineGame>();
        m.bgm = Resources.Load<AudioClip>("Sounds/Music/machine");
        var ui = Kit.UI("UI", root, 0, 0, 1280, 720);
        // Scaling the 1280 by 720 pixel UI by 0.01 makes it 12.8 by 7.2 world units, so its pixel
        // coordinates line up with the world-unit art around it. For example, a panel at x 500
        // lands at world x 5.
        ui.localScale = Vector3.one * 0.01f;
        ui.gameObject.AddComponent<Canvas>();

        // choose an egg, open it
        m.redEgg = Level2MEgg("RedEgg", root, -2.5f);
        // The eggs stand at x -2.5 and 2.5. The two choose touches below use the same x values and
        // the egg's y of -0.5, so each box covers its egg.
        m.blueEgg = Level2MEgg("BlueEgg", root, 2.5f);
        m.chooseEggTip = Level2MOff(Kit.Go("ChooseEggTip", root, 0, 2.6f).transform);
        m.chooseRedEggClick = Level2MTouch("ChooseRedEgg", root, m.ChooseRedEgg, -2.5f, -0.5f, 2.4f, 3f).transform;
        m.chooseBlueEggClick = Level2MTouch("ChooseBlueEgg", root, m.ChooseBlueEgg, 2.5f, -0.5f, 2.4f, 3f).transform;
        // Touches built under root are world-unit colliders, because root is not a RectTransform.
        // They all start inactive.
        m.eggTouch = Level2MTouch("EggTouch", root, m.OnEggTouch, 0, 0, 2f, 1.2f).transform;
        var eggCollider = Kit.Box(Kit.Go("EggCollider", root).transform, 1.8f, 1.4f);
        // The collider is kept in a local as well as on the game, because the capsule tool below
        // lists its BoxCollider2D as the only collider it checks.
        m.eggCollider = Level2MOff(eggCollider);

        // the capsule panel: drop button, the chosen capsule, the senior and normal bars
        var capsules = Enumerable.Range(0, 24 + Level2MSeniors).Select(i => Resources.Load<Sprite>("Capsule/capsule_" + (i < 24 ? "normal" + (i + 1) : "senior" + (i - 23)))).ToArray();
        m.capsulePanel = Level2MOff(Kit.UI("CapsulePanel", ui, 0, 0, 1280, 720));
        Level2MOff(Kit.Image("Mask", m.capsulePanel, 0, 0, 1280, 720).transform);
        // Content sits 371 pixels up inside the full-screen Container, and the buttons and bars
        // below are placed relative to it.
        var content = Kit.UI("Content", Kit.UI("Container", m.capsulePanel, 0, 0, 1280, 720), 0, 371, 1280, 460);
        m.selectCapsuleImage = Level2MTouch("SelectCapsule", content, null, -100, -170, 150, 150, true).GetComponent<Image>();
        Level2MTouch("DropButton", content, m.OnCapsuleDropButtonClick, 100, -170, 150, 150, true).GetComponent<Image>().color = Color.gray;
        foreach (var (bar, y) in new[] { ("Surprise", 120f), ("Normal", -20f) })
        {
            // Each bar is built as Bar/Viewport/Content. The 2600-pixel Content is wider than the
            // 1200-pixel viewport, which leaves room for 24 items spaced 100 pixels apart.
            var items = Kit.UI("Content", Kit.UI("Viewport", Kit.UI(bar, content, 0, y, 1200, 130), 0, 0, 1200, 130), -1110, -25, 2600, 120);
            // The Normal bar takes capsules 0 to 23. The Surprise bar takes 24 up to the array's
            // end, 24 + Level2MSeniors = 30, so indexes 24 to 29.
            for (int i = bar == "Normal" ? 0 : 24; i < (bar == "Normal" ? 24 : capsules.Length); i++)
            {
                // The name drops the first 8 characters of the sprite's name, so a sprite named
                // capsule_normal3 gives normal3. i % 24 restarts x for the senior bar: capsules 0
                // and 24 both sit at -1150, and capsule 23 sits at 1150.
                var item = Level2MTouch(capsules[i].name.Substring(8), items, null, 100 * (i % 24) - 1150, 0, 90, 110, true);
                item.GetComponent<Image>().sprite = capsules[i];
                // item is declared inside the loop body, so each listener captures its own button
                // and passes that button's GameObject.
                item.onTouchClick.AddListener(() => m.OnSelectCapsule(item.gameObject));
            }
        }

        // the capsule tool, dragged into the open egg
        m.eggTool = Level2MOff(Kit.UI("EggTool", ui, 500, -171, 150, 150));
        var style = Kit.Go("Capsule", m.eggTool);
        // Under the UI's 0.01 scale, a local scale of 100 brings the sprite back to a world scale
        // of 1.
        style.transform.localScale = Vector3.one * 100;
        style.AddComponent<SpriteRenderer>();
        m.capsuleFrames = style.AddComponent<DisplaySpriteFrames>();
        // frames must be set and the SpriteRenderer added before displayIndex is assigned. The
        // setter reads frames.Length and, with no Image on this object, writes to the
        // SpriteRenderer. The value -1 is out of range, so the tool starts with no sprite.
        m.capsuleFrames.frames = capsules;
        m.capsuleFrames.displayIndex = -1;
        m.eggTool.gameObject.AddComponent<UGUIDrag>();
        var tool = m.eggTool.gameObject.AddComponent<CollisionTriggerTool>();
        tool.colliders = new Collider2D[] { eggCollider.GetComponent<BoxCollider2D>() };
        // The lambda passes the tool itself to the game's hover handler.
        tool.onHoverCollisionsEvt.AddListener(() => m.OnCapsuleToolHover(tool));

        // the machine: cover slots, the egg in it, the needle and the five egg slots that take the flavour
        m.machine = Level2MOff(Kit.Go("Machine", root, 9, -0.3f).transform);
        Kit.Armature(m.machine.gameObject, ("handle", 2.3f), ("egg_out", 1f), ("open", 0.8f), ("egg_up", 0.8f), ("idle4", 1f), ("idle5", 1f),
            ("idle6", 1f), ("needle_show", 0.6f), ("needle_up", 0.6f), ("needle_fill", 0.6f), ("needle_in", 0.6f), ("idle11", 1f), ("pour", 1f), ("needle_out", 0.6f));
        var slots = Kit.Go("slots", m.machine).transform;
        Kit.Go("coverdown", slots);
        Kit.Go("coverup", slots);
        m.machineEggSlot = Kit.Slot("egg", slots, 2, -1);
        m.needleSlot = Kit.Slot("needle", slots, Level2MFlavors, -1);
        // Range(1, 5) yields 1 to 5, so the slots are egg_1 to egg_5, unpacked in that order into
        // the five fields.
        var e = Enumerable.Range(1, 5).Select(i => Kit.Slot("egg_" + i, slots, Level2MFlavors, -1)).ToArray();
        (m.eggSlot1, m.eggSlot2, m.eggSlot3, m.eggSlot4, m.eggSlot5) = (e[0], e[1], e[2], e[3], e[4]);
        // These touches are world-unit colliders on the machine, not pixel images, because the
        // machine's transform is not a RectTransform.
        m.machineTouch = Level2MTouch("MachineTouch", m.machine, m.OnMachineClick, 0, 0, 3f, 3f).transform;
        m.needleTouch = Level2MTouch("NeedleTouch", m.machine, m.OnNeedleClick, 1.6f, 1.8f, 1f, 1.2f).transform;
        m.handleTouch = Level2MTouch("HandleTouch", m.machine, m.OnHandleClick, 2.4f, 0, 1f, 1.6f).transform;

        // the cover, where the egg goes in
        m.coverPanel = Level2MOff(Kit.UI("CoverPanel", ui, 0, 0, 1280, 720));
        m.cover = Kit.Armature(Kit.UI("Cover", m.coverPanel, 0, 0, 600, 600).gameObject, ("idle", 1f), ("in", 0.6f), ("down", 0.6f), ("wait", 1f),
            ("open", 0.6f), ("opened", 1f), ("egg_in", 0.6f), ("close", 0.6f), ("out", 0.6f));
        m.coverEggSlot = Kit.Slot("egg", m.cover.transform, 2, -1);
        // Under the pixel CoverPanel the touches become images: the cover touch sits 180 pixels up
        // and the egg touch 120 pixels down. Both start inactive because shown is false.
        m.coverTouch = Level2MTouch("CoverTouch", m.coverPanel, m.OnCoverClick, 0, 180, 400, 180).transform;
        m.coverEggTouch = Level2MTouch("CoverEggTouch", m.coverPanel, m.OnCoverEggClick, 0, -120, 260, 200).transform;

        // the flavours and their confirm button, hidden at scale 0 until a flavour is chosen
        m.flavorPanel = Level2MOff(Kit.UI("FlavorPanel", ui, 0, 0, 1280, 720));
        var container = Kit.UI("Container", m.flavorPanel, -800, 0, 1280, 720);
        for (int i = 0; i < Level2MFlavors; i++)
        {
            // A for loop's variable is shared across iterations, so without this copy every
            // flavour button would call SelectFlavor(5).
            int f = i;
            // x = 180 * i - 360 spreads the five buttons from -360 to 360 around the container,
            // which itself sits 800 pixels to the left.
            Level2MTouch("flavor_" + i, container, () => m.SelectFlavor(f), 180 * i - 360, 120, 150, 150, true);
        }
        m.confirmButton = Level2MTouch("Confirm", container, m.OnFlavorConfirm, 0, -160, 220, 110, true);
        m.confirmButton.transform.localScale = Vector3.zero;

        // the decorations: hat, tag and wrap buttons (children 0-2), the board and its content, the three bars of items
        m.decoraPanel = Level2MOff(Kit.UI("DecoraPanel", ui, 0, 0, 1280, 720));
        string[] kinds = { "hat", "tag", "wrap" };
        for (int k = 0; k < 3; k++)
        {
            // The index is copied for the same reason as the flavour index. The three buttons land
            // at x -150, 0 and 150.
            int d = k;
            Level2MTouch(kinds[k] + "Btn", m.decoraPanel, () => m.OnDecoraBtnClick(d), 150 * k - 150, 120, 130, 110, true);
        }
        m.bord = Level2MOff(Kit.UI("Bord", m.decoraPanel, -1400, -250, 1280, 200));
        m.decoraContent = Kit.UI("Content", m.bord, 1600, 0, 3200, 160);
        m.decorations = new RectTransform[3];
        for (int k = 0; k < 3; k++)
        {
            m.decorations[k] = Level2MOff(Kit.UI(kinds[k], m.decoraPanel, 0, 0, 3200, 160));
            // The item counts 24, 20 and 10 follow the order of kinds: hats, tags, wraps. Item n
            // sits at x = 120 * n - 600, so the 24 hats run from -480 to 2280.
            for (int n = 1; n <= new[] { 24, 20, 10 }[k]; n++)
            {
                var item = Level2MTouch("decorate_" + n, m.decorations[k], null, 120 * n - 600, 0, 100, 100, true);
                item.onTouchClick.AddListener(() => m.SelectDecora(item.gameObject));
            }
        }
        m.decorationArmature = Level2MOff(Kit.Go("Decoration", root, 0, 0.5f).transform);
        // The hat slots 10 + 7 + 7 make 24, and the tag slots 10 + 10 make 20, matching the hat
        // and tag item counts above.
        m.tire1Slot = Kit.Slot("tire_1", m.decorationArmature, 10, -1);
        m.tire11Slot = Kit.Slot("tire_11", m.decorationArmature, 7, -1);
        m.tire21Slot = Kit.Slot("tire_21", m.decorationArmature, 7, -1);
        m.pendant6Slot = Kit.Slot("pendant_6", m.decorationArmature, 10, -1);
        m.pendant19Slot = Kit.Slot("pendant_19", m.decorationArmature, 10, -1);
        // Level2MOff runs first, so the PackingEggs object is already inactive when its armature
        // is added.
        m.packingEggs = Kit.Armature(Level2MOff(Kit.Go("PackingEggs", root, 0, -0.5f).transform).gameObject, ("in", 0.6f), ("wrap", 0.8f), ("idle", 1f));
        m.eggSlot = Kit.Slot("egg", m.packingEggs.transform, 10, -1);
        m.wrapSlot = Kit.Slot("wrap", m.packingEggs.transform, 10, -1);

        // worldPositionStays true keeps the world pose everything was built with, instead of
        // adding the parent's offset.
        root.SetParent(parent, true);
        root.gameObject.SetActive(false);
        return m;
    }

    /// <summary>
    /// Makes an inactive egg armature at (x, -0.5), with its eggup_1 slot above the centre, its
    /// eggdown_1 slot below it, and in, chosen, open and close animations.
    /// </summary>
    static Armature Level2MEgg(string name, Transform parent, float x)
    {
        var egg = Kit.Go(name, parent, x, -0.5f);
        var slots = Kit.Go("slots", egg.transform).transform;
        Kit.Go("eggup_1", slots, 0, 0.8f);
        Kit.Go("eggdown_1", slots, 0, -0.6f);
        egg.SetActive(false);
        return Kit.Armature(egg, ("in", 1f), ("chosen", 1f), ("open", 1f), ("close", 1f));
    }

    // A touch bound to onClick: a collider in world units, or an image in pixels under a RectTransform; inactive unless shown.
    static UITouchScale Level2MTouch(string name, Transform parent, UnityAction onClick, float x, float y, float w, float h, bool shown = false)
    {
        // The branch depends on parent alone. Under a RectTransform, x, y, w and h are the pixels
        // of an image; otherwise they are the world units of a box collider.
        var go = parent is RectTransform ? Kit.Image(name, parent, x, y, w, h).gameObject : Kit.Box(Kit.Go(name, parent, x, y).transform, w, h).gameObject;
        var touch = go.AddComponent<UITouchScale>();
        // A null onClick is allowed; the capsule and decoration items pass null and add their own
        // listeners afterwards.
        if (onClick != null) touch.onTouchClick.AddListener(onClick);
        go.SetActive(shown);
        return touch;
    }

    /// <summary>
    /// Deactivates the component's GameObject and returns the same component, so a build call and
    /// its hiding fit in one assignment.
    /// </summary>
    static T Level2MOff<T>(T t) where T : Component
    {
        t.gameObject.SetActive(false);
        return t;
    }
}
