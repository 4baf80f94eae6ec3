// The level UI that every level scene holds: BaseGameUIController's buttons, anchors and hand tips.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Kit
{
    // Builds Canvas/UI with the level's controller T and CommUIButtonController, bound as the scene binds them.
    public static T LevelUI<T>(Transform canvas, Func<T, UnityAction> onShare = null) where T : BaseGameUIController
    {
        var ui = UI("UI", canvas, 0, 0, 1280, 720);
        var controller = ui.gameObject.AddComponent<T>();
        var buttons = ui.gameObject.AddComponent<CommUIButtonController>();
        var left = UI("Left_Top_Anchor", ui, -560, 300);
        Button("HomeBtn", left, buttons.OnClickHomeButton, 0, 0);
        Button("MapBtn", left, buttons.OnClickMapButton, 110, 0);
        var right = UI("Right_Top_Anchor", ui, 560, 300);
        Button("StoreBtn", right, buttons.OnClickStore, 0, 0);
        Button("MoreBtnInGame", right, null, -110, 0);
        var share = UI("ShareBtn", right, -220, 0);
        share.gameObject.AddComponent<Image>();
        share.gameObject.AddComponent<UITouchScale>().onTouchClick.AddListener(onShare != null ? onShare(controller) : buttons.OnClickShareButton);
        var next = UI("NextBtn", ui, 540, -280);
        next.gameObject.AddComponent<Image>();
        next.gameObject.AddComponent<UITouchScale>();
        var hand = UI("HandUITip", ui);
        Image("Hand", hand).raycastTarget = false; // the hands only point: a tap goes to what they point at
        hand.gameObject.SetActive(false);
        var clickTip = Image("HandClickTip", ui);
        clickTip.raycastTarget = false;
        clickTip.gameObject.SetActive(false);
        return controller;
    }
}
