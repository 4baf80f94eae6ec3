// Level3: the share eggs, one of them the player's own egg from Level2, and the SpellingToy{N}Popup prefabs of the senior capsules.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The toyegg armature's animations by index: standby 0, rolls 1 and 2, cracks 4 to 8, crack to toy 10, toy standby 12.
    static readonly (string, float)[] Level3Anims =
    {
        ("standby", 1), ("roll_left", 3), ("roll_right", 3), ("shake", 0.5f), ("crack1", 0.5f), ("crack2", 0.5f), ("crack3", 0.5f),
        ("crack4", 0.5f), ("crack5", 0.5f), ("open", 1), ("crack_toy", 1), ("toy_in", 1), ("toy_standby", 1),
    };

    // Counts of the DIY egg's displays: hats 1-10 tire_1, 11-17 tire_11, 18-24 tire_21; tags 1-10 pendant_6, 11-20 pendant_19;
    // 10 wraps; capsules 0-23 normal, 24 on senior (SpellingToy{index - 23}Popup).
    public const int Level3Seniors = 6;

    /// <summary>
    /// Registers the Level3 scene and six prefabs, SpellingToy1Popup to SpellingToy6Popup. k copies
    /// n because the for variable is shared, and each builder must keep its own number.
    /// </summary>
    static partial void RegisterLevel3()
    {
        EngineHost.RegisterScene("Level3", Level3Build);
        for (int n = 1; n <= Level3Seniors; n++)
        {
            int k = n;
            EngineHost.RegisterPrefab("SpellingToy" + k + "Popup", () => Level3SpellingToy(k));
        }
    }

    static void Level3Build()
    {
        Kit.Camera();
        var canvas = Kit.Canvas();
        var page = Kit.Go("LevelPageManager").AddComponent<Level3.LevelPageManager>();
        page.clickParticle = Kit.Burst("clickParticle", page.transform);
        page.toyParticle = Kit.Burst("toyParticle", page.transform);
        page.quanpingsmallParticle = Kit.Burst("quanpingsmallParticle", page.transform);

        // The view is a 1280 by 720 pixel area on the canvas. Its background starts hidden, and
        // its start view sits 200 pixels low at 0.6 scale.
        var view = Kit.UI("GameView", canvas, 0, 0, 1280, 720).gameObject.AddComponent<Level3.GameViewController>();
        view.backGround = Kit.Image("backGround", view.transform, 0, 0, 1280, 720).transform;
        view.backGround.gameObject.SetActive(false);
        view.startView = Kit.Image("startView", view.transform, 0, -200, 1280, 720).transform;
        view.startView.localScale = Vector3.one * 0.6f;

        var eggs = view.shareEggController = Kit.UI("ShareEggs", view.transform, 0, 0, 1280, 720).gameObject.AddComponent<ShareEggController>();
        // The GridLayoutGroup with 1280 by 300 cells drives its children's layout, so the grid can
        // replace the positions given to the Egg containers below.
        eggs.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(1280, 300);
        for (int i = 0; i < 4; i++)
            Level3Egg("ShareEgg", Kit.UI("Egg" + (i + 1), eggs.transform, i % 2 == 0 ? -250 : 250, i < 2 ? 150 : -150, 300, 300), false);
        var mask = Kit.Image("mask", view.transform, 0, 0, 1280, 720);
        // The 60 percent black mask starts hidden and is handed to the egg controller. The DIY egg
        // is added after it under the same parent, so it is drawn above the mask.
        mask.color = new Color(0, 0, 0, 0.6f);
        mask.gameObject.SetActive(false);
        eggs.mask = mask.transform;
        eggs.diyEgg = Level3Egg("DiyEgg", view.transform, true);
        view.gameObject.SetActive(false);

        // Passing onShare routes the share button to the level's own OnShareButtonClick instead of
        // the common button controller.
        var ui = Kit.LevelUI<Level3.GameUIController>(canvas, c => c.OnShareButtonClick);
        ui.small = Kit.Burst("small", ui.transform);
        page.baseGameUIController = ui;
        page.baseGameViewController = view;
    }

    // A ShareEgg: toyegg (armature) with its style slots; the DIY one with eggs_1/diyegg (wrap, hat and tag slots), capsule and toy.
    static ShareEgg Level3Egg(string name, Transform parent, bool diy)
    {
        var rt = Kit.UI(name, parent, 0, 0, 120, 150);
        rt.gameObject.AddComponent<Image>();
        rt.gameObject.AddComponent<UITouchScale>();
        var egg = rt.gameObject.AddComponent<ShareEgg>();
        egg.isDiyEgg = diy;
        var toyegg = Kit.Go("toyegg", rt);
        Kit.Armature(toyegg, Level3Anims);
        var slots = Kit.Go("slots", toyegg.transform).transform;
        // Non-DIY eggs stop here, with only the egg-style and toy-style slots.
        if (!diy)
        {
            egg.eggStyleSlot = Kit.Slot("eggs_1", slots, 6);
            egg.toyStyleSlot = Kit.Slot("toy", slots, 20);
            return egg;
        }
        var eggs1 = Kit.Go("eggs_1", slots).transform;
        // The capsule frame count is 24 + Level3Seniors = 30, loaded from Level3/capsule1 to
        // Level3/capsule30.
        Level3Frames(Kit.Image("capsule", eggs1), "capsule", 24 + Level3Seniors);
        // Level3Frames returns the image, so the toy can be made fully transparent in the same
        // statement. It stays in place but unseen.
        Level3Frames(Kit.Image("toy", eggs1), "toy", 24).color = new Color(1, 1, 1, 0);
        var wrap = Level3Frames(Kit.Image("diyegg", eggs1), "wrap", 10);
        // The five decoration slots live under diyegg/decoration/slots, so they follow the wrap
        // image.
        var deco = Kit.Go("slots", Kit.Go("decoration", wrap.transform).transform).transform;
        foreach (var (slot, count) in new[] { ("tire_1", 10), ("tire_11", 7), ("tire_21", 7), ("pendant_6", 10), ("pendant_19", 10) })
            Kit.Slot(slot, deco, count, -1);
        Kit.Go("Egg shadow", Kit.Go("Egg shadow", slots).transform);
        return egg;
    }

    /// <summary>
    /// Fills a DisplaySpriteFrames on the image with count sprites. Index i loads art + (i + 1)
    /// because frame names start at 1, and a missing resource leaves that frame null.
    /// </summary>
    static Image Level3Frames(Image image, string art, int count)
    {
        var frames = image.gameObject.AddComponent<DisplaySpriteFrames>();
        frames.frames = new Sprite[count];
        for (int i = 0; i < count; i++) frames.frames[i] = Resources.Load<Sprite>("Level3/" + art + (i + 1));
        return image;
    }

    // container/Toy holds a place for each piece of container/Pieces (child i on child i); 2 + n pieces.
    static GameObject Level3SpellingToy(int n)
    {
        var root = Kit.UI("SpellingToy" + n + "Popup", null, 0, 0, 1280, 720);
        var popup = root.gameObject.AddComponent<SpellingToyPopup>();
        Kit.Image("mask", root, 0, 0, 1280, 720).color = new Color(0, 0, 0, 0.5f);
        popup.container = Kit.UI("container", root, 0, 0, 900, 640);
        Kit.Image("bg", popup.container, 0, 0, 900, 640);
        var toy = Kit.UI("Toy", popup.container, 0, 100, 300, 300);
        var pieces = Kit.UI("Pieces", popup.container, 0, -200, 900, 160);
        // The count is n pieces plus two, so SpellingToy1 has 3 and SpellingToy6 has 8.
        for (int i = 0, count = 2 + n; i < count; i++)
        {
            // x centres the row on zero. With 3 pieces x is -1, 0, 1, so the places sit at -70, 0,
            // 70 with the middle one 60 up, and the pieces sit at 180, 0, -180, the row reversed.
            float x = i - (count - 1) / 2f;
            Kit.Image("place" + (i + 1), toy, x * 70, i % 2 * 60, 80, 80).color = new Color(1, 1, 1, 0.3f);
            Kit.Image("piece" + (i + 1), pieces, -x * 180, 0, 80, 80).sprite = Resources.Load<Sprite>("Level3/SpellingToy" + n + "/piece" + (i + 1));
        }
        // btnClose sits 410 right and 280 up from the centre of the 900 by 640 container, near its
        // top right corner.
        Kit.Button("btnClose", popup.container, popup.Close, 410, 280);
        return root.gameObject;
    }
}
