/*
 * Opens Level1, shows DecoratePopup through BasePopUp.Show and drives it as a player would, with
 * pointer presses, moves and waits on the engine host. Stroke and DropAt press an object and drag
 * through screen points, and Pixel reads back the painted texture under a point. The tests then
 * check the paint, the colour and pattern slots, the stickers, the clear-all confirmation and the
 * close.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The decorate popup, opened in Level1 and driven by the pointer.
public class DecorateTests : EngineTest
{
    class DoneSpy : MonoBehaviour
    {
        public int done;
        void OnAllToolsDone() { done++; }
    }

    BaseDecoratePopupController popup;

    /// <summary>
    /// Two seconds let the level start; the last 1.5 s cover the popup's preload and its 0.5 s
    /// grow.
    /// </summary>
    void Open()
    {
        Load("Level1");
        Wait(2);
        popup = BasePopUp.Show<BaseDecoratePopupController>("DecoratePopup");
        Wait(1.5f);
    }

    GameObject Part(string path) => popup.container.Find("Content/" + path).gameObject;
    void Tap(GameObject go) { Program.Click(go); Wait(0.2f); }
    /// <summary>
    /// The tests use child 1 for colours, 2 for patterns, 3 for stickers and 4 for clear all,
    /// waiting 1.2 s after each tap.
    /// </summary>
    void Tool(int i) { Tap(Part("BottomUI/FirstBar").transform.GetChild(i).gameObject); Wait(1.2f); }
    /// <summary>
    /// Offsets from the centre of a 1280 by 720 screen: Screen(-200, 60) is (440, 420).
    /// </summary>
    static Vector3 Screen(float x, float y) => new Vector3(640 + x, 360 + y);

    // Presses the drawing area's centre, then moves the held pointer through the points (screen px from the centre).
    void Stroke(params Vector3[] points)
    {
        EngineHost.PointerDown(popup.baseDecorateItem.mainPaint.gameObject);
        EngineHost.RunFrame();
        foreach (var p in points) { EngineHost.PointerMove(p); EngineHost.RunFrame(); }
        EngineHost.PointerUp();
        EngineHost.RunFrame();
    }

    Color32 Pixel(Vector3 screen)
    {
        var paint = popup.baseDecorateItem.mainPaint;
        var tex = paint.GetComponent<SpriteRenderer>().sprite.texture;
        var b = paint.GetComponent<Collider2D>().bounds;
        var w = Camera.main.ScreenToWorldPoint(screen);
        // World point to texel by its share of the collider's bounds: the bounds' centre reads
        // texel (width / 2, height / 2).
        return tex.GetPixel((int)((w.x - b.min.x) / b.size.x * tex.width), (int)((w.y - b.min.y) / b.size.y * tex.height));
    }

    GameObject AddSticker()
    {
        Tap(popup.stickerIcons.GetChild(0).gameObject);
        // A new sticker is taken to be the last child of stickerContainer.
        return popup.baseDecorateItem.stickerContainer.Cast<Transform>().Last().gameObject;
    }

    void DropAt(GameObject sticker, params Vector3[] points)
    {
        EngineHost.PointerDown(sticker);
        EngineHost.RunFrame();
        foreach (var p in points) { EngineHost.PointerMove(p); EngineHost.RunFrame(); }
        EngineHost.PointerUp();
        Wait(1);
    }

    void AnswerClearAll(string answer)
    {
        Tool(4);
        Assert.Equal("Delete it?", ConfirmPopUpController.instance.txtInfo.text);
        Tap(ConfirmPopUpController.instance.container.Find(answer).gameObject);
        Wait(1.5f);
    }

    [Fact]
    public void DrawsColoursPatternsStickersThenClearsAndCloses()
    {
        Open();
        Assert.Equal(popup.pencilIcons, popup.secondContent.GetChild(0));
        Assert.True(Part("HandUITip").activeSelf);

        Tap(popup.pencilIcons.GetChild(9).gameObject);
        // pressed at the area's centre, moved left, off the area, then back on at the right
        Vector3 left = Screen(-200, 60), gap = Screen(100, 60), right = Screen(200, 60), off = Screen(0, -260);
        Stroke(left, off, right);
        Assert.Equal(new Color32(246, 53, 0, 255), Pixel(left));
        Assert.Equal(new Color32(246, 53, 0, 255), Pixel(right));
        Assert.Equal(0, Pixel(gap).a);

        Tool(1);
        Tap(popup.colorIcons.GetChild(3).gameObject);
        Assert.Equal(3, popup.baseDecorateItem.colorSlot.displayIndex);
        Tool(2);
        Tap(popup.patternIcons.GetChild(5).gameObject);
        Assert.Equal(5, popup.baseDecorateItem.patternSlot.displayIndex);

        Tool(3);
        var sticker = AddSticker();
        var renderer = sticker.GetComponent<SpriteRenderer>();
        Assert.Equal("Decorate_StickerIcons0", renderer.sprite.name);
        DropAt(sticker, Screen(100, 100), Screen(-100, 100));
        // Dragged leftwards the sticker is flipped; dragged rightwards it is not.
        Assert.True(renderer.flipX);
        DropAt(sticker, Screen(0, 100), Screen(150, 100));
        Assert.False(renderer.flipX);
        Assert.True(sticker);

        AnswerClearAll("Yes");
        // Yes resets both slots, clears the paint and removes the stickers.
        Assert.Equal(14, popup.baseDecorateItem.colorSlot.displayIndex);
        Assert.Equal(-1, popup.baseDecorateItem.patternSlot.displayIndex);
        Assert.Equal(0, Pixel(left).a);
        Assert.Equal(0, popup.baseDecorateItem.stickerContainer.childCount);

        // Added just before closing, so the count covers only the close.
        var spy = GamePageManager.gamePageInstance.baseGameViewController.gameObject.AddComponent<DoneSpy>();
        Tap(Part("CloseBtn"));
        Wait(1);
        // The destroyed popup compares as false.
        Assert.False(popup);
        Assert.Equal(1, spy.done);
        Assert.False(Saw("error:"));
        Assert.False(Saw("exception:"));
    }

    [Fact]
    public void TwentyStickersAtMostAndOneDroppedOffTheAreaIsDeleted()
    {
        Open();
        Tool(3);
        var first = AddSticker();
        // Twenty stickers fit; the 21st tap adds none and UI/Error is seen once.
        for (int i = 1; i < 20; i++) AddSticker();
        Assert.False(Saw("UI/Error"));
        Tap(popup.stickerIcons.GetChild(0).gameObject);
        Assert.Equal(20, popup.baseDecorateItem.stickerContainer.childCount);
        Assert.Equal(1, Count("UI/Error"));

        // Released off the area, a sticker is deleted, which frees room for one more.
        DropAt(first, Screen(0, -280));
        Assert.False(first);
        Assert.Equal(19, popup.baseDecorateItem.stickerContainer.childCount);
        AddSticker();
        Assert.Equal(20, popup.baseDecorateItem.stickerContainer.childCount);
    }

    [Fact]
    public void ClearAllAnsweredNoKeepsEverything()
    {
        Open();
        Stroke(Screen(-100, 0), Screen(100, 0));
        Tool(1);
        Tap(popup.colorIcons.GetChild(2).gameObject);
        Tool(2);
        Tap(popup.patternIcons.GetChild(1).gameObject);
        Tool(3);
        AddSticker();

        AnswerClearAll("No");
        Assert.Equal(2, popup.baseDecorateItem.colorSlot.displayIndex);
        Assert.Equal(1, popup.baseDecorateItem.patternSlot.displayIndex);
        // The stroke crosses the centre; no pencil was picked, so this is the colour the pencil
        // has when the popup opens.
        Assert.Equal(new Color32(73, 197, 49, 255), Pixel(Screen(0, 0)));
        Assert.Equal(1, popup.baseDecorateItem.stickerContainer.childCount);
    }
}
