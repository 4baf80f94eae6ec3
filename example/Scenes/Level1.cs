// Level1 (the toy eggs) and the Resources prefabs of the share screen and the store (SharePopUp, IapPopUp, MiniIapPopup, IconParticle).
using Level1;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterLevel1()
    {
        // One scene and four prefabs are registered. The two store prefabs share one builder and
        // differ only in the mini flag.
        EngineHost.RegisterScene("Level1", Level1Build);
        EngineHost.RegisterPrefab("SharePopUp", Level1SharePopUp);
        EngineHost.RegisterPrefab("IapPopUp", () => Level1Store("IapPopUp", false));
        EngineHost.RegisterPrefab("MiniIapPopup", () => Level1Store("MiniIapPopup", true));
        // Unlike the level's own bursts, IconParticle plays as soon as it is made and lasts 5 s.
        EngineHost.RegisterPrefab("IconParticle", () => Kit.Burst("IconParticle", null, 5, true).gameObject);
    }

    static void Level1Build()
    {
        Kit.Camera();
        var canvas = Kit.Canvas();
        var page = Kit.Go("LevelPageManager").AddComponent<LevelPageManager>();
        // The three page bursts are children of the canvas, and each waits for Play.
        page.clickParticle = Kit.Burst("clickParticle", canvas);
        page.toyParticle = Kit.Burst("toyParticle", canvas);
        page.quanpingsmallParticle = Kit.Burst("quanpingsmallParticle", canvas);

        // the game view waits inactive until the page starts the game
        var view = Kit.UI("GameView", canvas, 0, 0, 1280, 720).gameObject.AddComponent<GameViewController>();
        // ToyEggs is 280 high, which fits the two 140-high grid cells that the grid lays its two
        // rows into.
        var eggs = Kit.UI("ToyEggs", view.transform, 0, -220, 1280, 280);
        eggs.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(1280, 140);
        view.toyEggController = eggs.gameObject.AddComponent<ToyEggController>();
        // The stage is a 400 x 400 area 110 px above the view's centre, separate from the egg
        // rows.
        view.toyEggController.stage = Kit.UI("Stage", view.transform, 0, 110, 400, 400);
        for (int row = 0; row < 2; row++)
        {
            var cells = Kit.UI("Row" + row, eggs, 0, 70 - row * 140, 1280, 140);
            // (i - 1) * 300 puts the three cells of a row at x -300, 0 and 300, which makes six
            // eggs in total.
            for (int i = 0; i < 3; i++) Level1Egg(Kit.UI("Cell" + i, cells, (i - 1) * 300, 0, 100, 130));
        }
        view.gameObject.SetActive(false);
        // The view is handed to the page only after it has been built and deactivated.
        page.baseGameViewController = view;

        var ui = Kit.LevelUI<GameUIController>(canvas, c => c.OnShareButtonClick);
        // The small burst is made under whatever transform LevelUI returns.
        ui.small = Kit.Burst("small", ui.transform);
        page.baseGameUIController = ui;
    }

    // A toy egg: its touch, the armature (child 0) with the animations by the indexes ToyEgg plays, the egg and toy styles.
    static void Level1Egg(Transform cell)
    {
        var egg = Kit.UI("ToyEgg", cell, 0, 0, 100, 130);
        egg.gameObject.AddComponent<UITouchScale>();
        var toyEgg = egg.gameObject.AddComponent<ToyEgg>();
        // The order fixes the indexes: standby 0, roll_left 1, roll_right 2, shake 3, crack1 to
        // crack5 at 4 to 8, cracked_standby 9, crack_to_toy 10, toy_cheer 11, toy_standby 12.
        // Inserting an entry shifts every later index.
        var armature = Kit.Armature(Kit.Go("Armature", egg), ("standby", 2f), ("roll_left", 1f), ("roll_right", 1f), ("shake", 1f),
            ("crack1", 0.4f), ("crack2", 0.4f), ("crack3", 0.4f), ("crack4", 0.4f), ("crack5", 0.4f), ("cracked_standby", 2f),
            ("crack_to_toy", 1f), ("toy_cheer", 1f), ("toy_standby", 2f));
        // Both style slots hang under the armature object, not the egg root, with 4 egg styles and
        // 10 toy styles.
        toyEgg.eggStyleSlot = Kit.Slot("eggStyle", armature.transform, 4);
        toyEgg.toyStyleSlot = Kit.Slot("toyStyle", armature.transform, 10);
    }

    static GameObject Level1SharePopUp()
    {
        var root = Kit.UI("SharePopUp", null, 0, 0, 1280, 720);
        var share = root.gameObject.AddComponent<SharePopUp>();
        share.mask = Kit.Image("mask", root, 0, 0, 1280, 720);
        share.mask.color = new Color(0, 0, 0, 0.5f);
        var container = Kit.UI("container", root, 0, 0, 1280, 720);
        share.container = container;
        // photoIn is a 40 x 40 box 150 px left of centre at 0.6 scale.
        share.photoIn = Kit.UI("photoIn", container, -150, 0, 40, 40);
        share.photoIn.localScale = Vector3.one * 0.6f;
        Kit.Image("frame", share.photoIn, 0, 0, 40, 40);
        share.pic = Kit.UI("pic", share.photoIn, 0, 0, 1280, 720).gameObject.AddComponent<RawImage>();
        // FitInParent shrinks the 1280 x 720 picture to fit inside its 40 x 40 parent while
        // keeping its aspect ratio.
        share.pic.gameObject.AddComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.FitInParent;
        Kit.Button("btnClose", container, share.OnClickClose, 580, 300);
        // The five share buttons form a column at x 480, 120 px apart from y 200 down to -280,
        // with close above them at the top right.
        Kit.Button("btnSave", container, share.OnClickDown, 480, 200);
        Kit.Button("btnFacebook", container, share.OnClickFB, 480, 80);
        Kit.Button("btnTwitter", container, share.OnClickTwitter, 480, -40);
        Kit.Button("btnEmail", container, share.OnClickEmail, 480, -160);
        Kit.Button("btnInstagram", container, share.OnClickIns, 480, -280);
        return root.gameObject;
    }

    // The store, or its mini form that a video-locked icon opens.
    static GameObject Level1Store(string name, bool mini)
    {
        var root = Kit.UI(name, null, 0, 0, 1280, 720);
        var iap = root.gameObject.AddComponent<IapPopUp>();
        Kit.Image("mask", root, 0, 0, 1280, 720).color = new Color(0, 0, 0, 0.5f);
        // The assignment chain sets the popup's container and keeps a short local name for the
        // lines below.
        var c = iap.container = Kit.UI("container", root, 0, 0, 800, 500);
        Kit.Image("bg", c, 0, 0, 800, 500);
        Kit.Button("btnClose", c, iap.Close, 360, 210);
        // The mini form has only the video and full-version buttons beside close, and returns
        // before the full store's four buttons are added.
        if (mini)
        {
            Kit.Button("btnWatchVideo", c, iap.OnClickWatchVideo, -150, -100);
            Kit.Button("btnFullVersion", c, iap.OnClickFullVersion, 150, -100);
            return root.gameObject;
        }
        Kit.Button("btnFullVersion", c, iap.OnClickFullVersion, -250, 0);
        Kit.Button("btnAllContent", c, iap.OnClickAllContent, 0, 0);
        Kit.Button("btnNoAds", c, iap.OnClickNoAds, 250, 0);
        Kit.Button("btnRestore", c, iap.OnClickRestore, 0, -180);
        return root.gameObject;
    }
}
