// The start, home and map pages, and the Resources prefabs they load (Loading, BlockLayer2, ConfirmPopUp, RateUsPopUp).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Registers the three page scenes and four prefabs. ConfirmPopUp shares its builder with
    /// RestartPopUp and differs only in name and text.
    /// </summary>
    static partial void RegisterPages()
    {
        EngineHost.RegisterScene("LaunchPage", PagesLaunch);
        EngineHost.RegisterScene("HomePage", PagesHome);
        EngineHost.RegisterScene("MapPage", PagesMap);
        EngineHost.RegisterPrefab("Loading", PagesLoading);
        // BlockLayer2 is only a full-screen image, with no component of its own.
        EngineHost.RegisterPrefab("BlockLayer2", () => Kit.Image("BlockLayer2", null, 0, 0, 1280, 720).gameObject);
        EngineHost.RegisterPrefab("ConfirmPopUp", () => PagesConfirm("ConfirmPopUp", "Are you sure?"));
        EngineHost.RegisterPrefab("RateUsPopUp", PagesRateUs);
    }

    // A screen of its own (kept across scene loads), the launch page's look.
    static GameObject PagesLoading()
    {
        var root = Kit.UI("Loading", null, 0, 0, 1280, 720);
        // The 0.01 scale and its own Canvas match the machine game's UI: 1280 by 720 pixels become
        // 12.8 by 7.2 world units.
        root.localScale = Vector3.one * 0.01f;
        root.gameObject.AddComponent<Canvas>();
        root.gameObject.AddComponent<Loading>();
        Kit.Image("bg", root, 0, 0, 1280, 720);
        Kit.Image("logo", root, 0, 60, 400, 300);
        Kit.Text("txtLoading", root, "Loading...");
        return root.gameObject;
    }

    // ConfirmPopUp, and RestartPopUp with its own text
    static GameObject PagesConfirm(string name, string text)
    {
        // Kit.Alert hands back the mask and container through out parameters. The popup keeps both
        // and puts its text and two buttons in the container: Yes 150 pixels left, No 150 right,
        // both 140 down.
        var root = Kit.Alert(name, out var mask, out var container);
        var popup = root.gameObject.AddComponent<ConfirmPopUpController>();
        popup.mask = mask;
        popup.container = container;
        popup.txtInfo = Kit.Text("txtInfo", popup.container, text);
        Kit.Button("Yes", popup.container, popup.OnClickYES, -150, -140);
        Kit.Button("No", popup.container, popup.OnClickNO, 150, -140);
        return root.gameObject;
    }

    static GameObject PagesRateUs()
    {
        var root = Kit.Alert("RateUsPopUp", out var mask, out var container);
        var popup = root.gameObject.AddComponent<RateUsPopUp>();
        // Here the mask is only tinted 50 percent black. Unlike the confirm popup, neither the
        // mask nor the text is stored on the popup.
        mask.color = new Color(0, 0, 0, 0.5f);
        popup.container = container;
        Kit.Text("txtInfo", popup.container, "Do you like this game? Rate us!");
        Kit.Button("btnRate", popup.container, popup.OnClickRate, -150, -140);
        Kit.Button("btnLater", popup.container, popup.OnClickLater, 150, -140);
        return root.gameObject;
    }

    static void PagesLaunch()
    {
        Kit.Camera();
        var canvas = Kit.Canvas();
        Kit.Image("bg", canvas, 0, 0, 1280, 720);
        Kit.Image("logo", canvas, 0, 60, 400, 300);
        // The launch manager gets product ids for three stores. The ios_ set uses dotted ids,
        // while chained assignment gives the other two sets the same underscore ids.
        var launch = Kit.Go("LaunchPageManager").AddComponent<LaunchPageManager>();
        launch.ios_full_version = "com.toyeggs.fullversion";
        launch.ios_all_content = "com.toyeggs.allcontent";
        launch.ios_no_ads = "com.toyeggs.noads";
        launch.gp_full_version = launch.amazon_full_version = "toyeggs_fullversion";
        launch.gp_all_content = launch.amazon_all_content = "toyeggs_allcontent";
        launch.gp_no_ads = launch.amazon_no_ads = "toyeggs_noads";
        launch.bgVolume = 0.6f;
    }

    static void PagesHome()
    {
        Kit.Camera();
        var page = Kit.Go("HomePageManager").AddComponent<HomePageManager>();
        page.bg = Kit.Go("bg").AddComponent<SpriteRenderer>();
        // The home page's main armature and logo are world objects. The logo sits 1.5 units up and
        // starts hidden, with its own armature as a child.
        page.mainAnimation = Kit.Armature(Kit.Go("mainAnimation"), ("startpage", 6.1f), ("startpagestandby", 3f));
        page.logo = Kit.Go("logo", null, 0, 1.5f);
        Kit.Armature(Kit.Go("logoArmature", page.logo.transform), ("logo_in", 1f), ("logo_standby", 2f));
        page.logo.SetActive(false);
        page.iosPrivacyUrl = page.androidPrivacyUrl = "https://www.example.com/privacy";

        var canvas = Kit.Canvas();
        var buttons = canvas.gameObject.AddComponent<CommUIButtonController>();
        // Play is built without the UIEffect the other buttons get, and carries its own particle
        // burst instead.
        page.btnPlay = PagesButton("btnPlay", canvas, page.OnClickPlay, 0, -200, false);
        Kit.Burst("playParticle", page.btnPlay.transform);
        page.btnPrivacy = PagesButton("btnPrivacy", canvas, page.OnClickPrivacy, -560, 300);
        page.btnReset = PagesButton("btnReset", canvas, page.OnClickReset, -440, 300);
        page.btnRateUs = PagesButton("btnRateUs", canvas, page.OnClickRateus, -320, 300);
        // Store goes through the canvas's CommUIButtonController, as in the other scenes; More
        // gets no handler here.
        page.btnStore = PagesButton("btnStore", canvas, buttons.OnClickStore, 560, 300);
        page.btnMore = PagesButton("btnMore", canvas, null, 440, 300);
    }

    /// <summary>
    /// Wraps a RawImage in a Button at (x, y). A null onClick leaves the button without a listener,
    /// and effect adds a UIEffect with autoShow off.
    /// </summary>
    static RawImage PagesButton(string name, Transform parent, UnityAction onClick, float x, float y, bool effect = true)
    {
        var image = Kit.UI(name, parent, x, y).gameObject.AddComponent<RawImage>();
        var button = image.gameObject.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        if (effect) image.gameObject.AddComponent<UIEffect>().autoShow = false;
        return image;
    }

    static void PagesMap()
    {
        Kit.Camera();
        var page = Kit.Go("MapPageManager").AddComponent<MapPageManager>();
        // The map view lives in world space with a DIY and a Tap animation. Its two canvas buttons
        // call LoadTap and LoadDiy on that same view.
        var view = page.viewController = Kit.Go("MapView").AddComponent<MapPageViewController>();
        view.container = Kit.Go("container", view.transform).transform;
        view.mapArmature = Kit.Armature(Kit.Go("map", view.container), ("DIY", 1.5f), ("Tap", 1.5f));

        var canvas = Kit.Canvas();
        var buttons = canvas.gameObject.AddComponent<CommUIButtonController>();
        Kit.Button("Tap", canvas, view.LoadTap, -300, -50);
        Kit.Button("DIY", canvas, view.LoadDiy, 300, -50);
        var ui = page.uiController = Kit.UI("MapUI", canvas, 0, 0, 1280, 720).gameObject.AddComponent<MapUIController>();
        // Top_Anchor sits at y 360, the top edge of the 720-pixel canvas, with zero height, so the
        // buttons' y values are measured from that edge.
        var top = Kit.UI("Top_Anchor", ui.transform, 0, 360, 1280, 0);
        ui.btnHome = (RectTransform)Kit.Button("btnHome", top, buttons.OnClickHomeButton, -560, 100).transform;
        // The sound toggle is added to an image and gets no listener here.
        ui.btnSound = Kit.Image("btnSound", top, -440, 100).gameObject.AddComponent<Toggle>();
        ui.btnMoregame = (RectTransform)Kit.Button("btnMoregame", top, null, 440, -60).transform;
        ui.btnStore = (RectTransform)Kit.Button("btnStore", top, buttons.OnClickStore, 560, 100).transform;
    }
}
