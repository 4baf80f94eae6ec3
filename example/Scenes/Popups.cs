// The alert, check-list, reward and count-down popups that the game loads from Resources.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Registers six prefabs built in code. RestartPopUp reuses the pages' confirm builder with its
    /// own text.
    /// </summary>
    static partial void RegisterPopups()
    {
        EngineHost.RegisterPrefab("RestartPopUp", () => PagesConfirm("RestartPopUp", "Restart this level?"));
        EngineHost.RegisterPrefab("CongratulationPopUp", () =>
        {
            var root = Kit.Alert("CongratulationPopUp", out var mask, out var container);
            var popup = root.gameObject.AddComponent<CongratulationPopUpController>();
            popup.mask = mask;
            popup.container = container;
            popup.txtInfo = Kit.Text("txtInfo", container, "Well done!");
            // The mask takes taps anywhere on the screen through a Button that calls
            // OnClickScreen.
            mask.gameObject.AddComponent<Button>().onClick.AddListener(popup.OnClickScreen);
            // Find expects Kit.Alert to have made a child named bg under the container. The
            // chained assignment turns off raycasts on both the text and that image.
            popup.txtInfo.raycastTarget = container.Find("bg").GetComponent<Image>().raycastTarget = false; // a tap on the box but its buttons is a tap on the screen
            Kit.Button("Yes", container, popup.OnClickYES, -150, -140);
            Kit.Button("No", container, popup.OnClickNO, 150, -140);
            return root.gameObject;
        });
        EngineHost.RegisterPrefab("GameTipAlertPop", () =>
        {
            var root = Kit.Alert("GameTipAlertPop", out var mask, out var container);
            var popup = root.gameObject.AddComponent<GameTipPopUpController>();
            popup.mask = mask;
            popup.container = container;
            // The tip text starts empty. The close button sits 300 right and 180 up from the
            // container's centre.
            popup.word = Kit.Text("word", container);
            Kit.Button("Close", container, popup.OnClickClose, 300, 180);
            return root.gameObject;
        });
        EngineHost.RegisterPrefab("CountDownClock", () =>
        {
            var root = Kit.UI("CountDownClock", null, 0, 0, 1280, 720);
            root.gameObject.AddComponent<CountDownClock>();
            Kit.Image("Mask", root, 0, 0, 1280, 720).color = Color.black;
            Kit.Armature(Kit.Go("clock", root), ("1standby", 1f), ("2work", 5f));
            return root.gameObject;
        });
        EngineHost.RegisterPrefab("CheckListPopup", () =>
        {
            var root = Kit.UI("CheckListPopup", null, 0, 0, 1280, 720);
            var popup = root.gameObject.AddComponent<CheckListPopup>();
            Kit.Image("mask", root, 0, 0, 1280, 720).color = new Color(0, 0, 0, 0.5f);
            popup.container = Kit.UI("container", root, 0, 0, 900, 600);
            popup.bg = Kit.Image("bg", popup.container, 0, 0, 900, 600);
            var steps = new Image[5];
            // Five step marks form a column at x -200, with y running from 200 down to -200 in
            // 100-pixel steps. They are then handed to step1 through step5 in order.
            for (int i = 0; i < 5; i++) steps[i] = Kit.Image("step" + (i + 1), popup.container, -200, 200 - i * 100, 60, 60);
            popup.step1 = steps[0];
            popup.step2 = steps[1];
            popup.step3 = steps[2];
            popup.step4 = steps[3];
            popup.step5 = steps[4];
            return root.gameObject;
        });
        EngineHost.RegisterPrefab("FinishRewardPopUp", () =>
        {
            var root = Kit.UI("FinishRewardPopUp", null, 0, 0, 1280, 720);
            var popup = root.gameObject.AddComponent<FinishRewardPopUp>();
            var c = popup.container = Kit.UI("container", root, 0, 0, 1280, 720);
            popup.bg = Kit.Image("bg", c, 0, 0, 1280, 720);
            popup.spinContent = Kit.Image("wheel", c, 0, 0, 500, 500);
            // The rewards go in content, a child of the wheel image, so they turn with the wheel.
            popup.content = Kit.UI("content", popup.spinContent.transform, 0, 0, 500, 500);
            // reward i sits at i*60 degrees, so the wheel's turn of -i*60 brings it to the top
            for (int i = 0; i < 5; i++)
            {
                // For i = 1 the angle is 60 degrees: x = -180 * sin 60 ≈ -155.9 and y = 180 * cos
                // 60 = 90. The five rewards fill 0 to 240 degrees, leaving 300 empty.
                float a = i * 60 * Mathf.Deg2Rad;
                Kit.Image("reward" + i, popup.content, -180 * Mathf.Sin(a), 180 * Mathf.Cos(a), 120, 120);
            }
            var spin = Kit.Button("btnSpin", c, popup.OnClickSpin, 0, 0);
            popup.btnSpin = spin.GetComponent<Image>();
            // The arguments are Keyframe(time, value, inTangent, outTangent). The curve leaves 0
            // with slope 2 and reaches 1 with slope 0, so it is fast at first and slows to a stop.
            popup.spineCurveEase = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1, 0, 0));
            popup.particles = new[] { Kit.Burst("spinParticle", c), Kit.Burst("starParticle", c) };
            // finishMask and its light hang from root, not from the container, and start hidden.
            popup.finishMask = Kit.Image("finishMask", root, 0, 0, 1280, 720).transform;
            popup.lightImage = Kit.Image("light", popup.finishMask, 0, 0, 600, 600).transform;
            popup.finishMask.gameObject.SetActive(false);
            return root.gameObject;
        });
    }
}
