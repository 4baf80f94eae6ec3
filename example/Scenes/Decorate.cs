// The decorate popup prefab (BaseDecoratePopupController), opened with BasePopUp.Show in a level.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterDecorate()
    {
        EngineHost.RegisterPrefab("DecoratePopup", DecoratePopup);
    }

    static GameObject DecoratePopup()
    {
        var root = Kit.UI("DecoratePopup", null, 0, 0, 1280, 720);
        // The controller sits on the root, and its container and the content under it are added to
        // the same root below.
        var popup = root.gameObject.AddComponent<BaseDecoratePopupController>();
        popup.messageKey = "AllTools";
        // The mask is black at half alpha and covers the full 1280 x 720 screen behind the
        // content.
        Kit.Image("mask", root, 0, 0, 1280, 720).color = new Color(0, 0, 0, 0.5f);
        popup.container = Kit.UI("container", root, 0, 0, 1280, 720);
        var content = Kit.UI("Content", popup.container, 0, 0, 1280, 720);
        Kit.Image("bg", content, 0, 0, 1280, 720);

        // The decorated board, in world units (1 = 100 px): drawing area 7 x 4.2 centred 60 px up.
        var item = Kit.Go("DecorateItem", content, 0, 60).AddComponent<BaseDecorateItem>();
        item.transform.localScale = Vector3.one * 100;
        item.baseDisplay = Kit.Go("Base", item.transform).AddComponent<SpriteRenderer>();
        // Color starts on its last display (index 14 of 15), while Pattern starts at -1, outside
        // its 8 displays.
        item.colorSlot = Kit.Slot("Color", item.transform, 15, 14);
        item.patternSlot = Kit.Slot("Pattern", item.transform, 8, -1);
        var painter = Kit.Go("Painter", item.transform);
        // Layer 5 is the same layer Kit.UI gives every UI object.
        painter.layer = 5;
        painter.AddComponent<SpriteRenderer>();
        // Kit.Box returns the painter itself, and its 7 x 4.2 collider is measured in the item's
        // scaled units.
        item.mainPaint = Kit.Box(painter.AddComponent<RenderTexturePainter>(), 7, 4.2f);
        item.stickerContainer = Kit.Go("Stickers", item.transform).transform;

        var hand = Kit.UI("HandUITip", content, 60, 0);
        Kit.Image("Hand", hand);
        // The hand tip exists but starts hidden.
        hand.gameObject.SetActive(false);
        Kit.Image("CloseBtn", content, 570, 300).gameObject.AddComponent<UITouchScale>();

        var bottom = Kit.UI("BottomUI", content, 0, -270, 1280, 180);
        Kit.UI("Content", Kit.UI("Viewport", Kit.UI("ScrollBar", bottom, 60, 0, 1100, 110), 0, 0, 1100, 110), 0, 0, 1100, 110);
        var first = Kit.UI("FirstBar", bottom, 0, 90, 600, 70);
        foreach (var n in new[] { "Pencil", "Color", "Pattern", "Sticker", "ClearAll" })
            DecorateIcon(n, first, first.childCount * 120 - 240, false);

        // At (2000, 2000) the second-level icon bars start far outside the 1280 x 720 screen.
        var second = Kit.UI("SecondIcons", content, 2000, 2000);
        DecorateIcons("PencilIcons", second, 15, false);
        DecorateIcons("ColorIcons", second, 15, false);
        DecorateIcons("PatternIcons", second, 8, false);
        DecorateIcons("StickerIcons", second, 10, true);
        return root.gameObject;
    }

    static void DecorateIcons(string name, Transform parent, int count, bool sprites)
    {
        var bar = Kit.UI(name, parent, 0, 0, count * 100, 100);
        // Icons are 100 px apart and centred on their bar. With 15 icons x runs from -650 to 650,
        // and with 8 icons from -350 to 350.
        for (int i = 0; i < count; i++) DecorateIcon(name + i, bar, i * 100 - count * 50 + 50, sprites);
    }

    static void DecorateIcon(string name, Transform parent, float x, bool sprite)
    {
        var icon = Kit.Image(name, parent, x, 0, 90, 90);
        icon.gameObject.AddComponent<ToolIconButton>();
        var image = Kit.Image("Icon", icon.transform, 0, 0, 80, 80);
        // Only the sticker icons load a sprite, for example "Decorate_StickerIcons0". The others
        // keep an empty Icon image.
        if (sprite) image.sprite = Resources.Load<Sprite>("Decorate_" + name);
    }
}
