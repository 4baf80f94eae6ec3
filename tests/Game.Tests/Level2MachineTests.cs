using System.Linq;
using Bone2D;
using UnityEngine;
using Xunit;

public class Level2MachineTests : EngineTest
{
    const string M = "/GameView/MachineGame/";

    int Shown(string slot) => Find(M + slot).GetComponent<Slot>().displayIndex;

    // J8 from the select panel to Level3; the red egg shows display 1 in the cover and machine, the blue one 0; a senior capsule keeps 24 + its number - 1.
    [Theory]
    [InlineData("Red", "Normal/Viewport/Content/capsule_normal3", 2, 1)]
    [InlineData("Blue", "Surprise/Viewport/Content/capsule_senior2", 25, 0)]
    public void MachineMakesTheChosenEggAndGoesToLevel3(string egg, string capsule, int capsuleKeep, int eggDisplay)
    {
        string content = M + "UI/CapsulePanel/Container/Content/", touch = M + egg + "Egg/slots/eggup_1/EggTouch";
        Load("Level2");
        Wait(4);
        Click("/Canvas/SelectPanel/MachineBtn");
        Wait(3);
        Click(M + "Choose" + egg + "Egg");
        Wait(2.5f);
        Click(touch);
        Wait(2);
        Click(content + "DropButton");
        Wait(2);
        Click(content + capsule);
        Click(content + "DropButton");
        Wait(5);
        Drag(M + "UI/EggTool", M + egg + "Egg/slots/eggdown_1/EggCollider");
        Wait(1);
        Assert.Equal(capsuleKeep, Find(M + egg + "Egg/slots/eggdown_1/Capsule").GetComponent<DisplaySpriteFrames>().displayIndex);
        Click(touch);
        Wait(3.5f);
        Click(M + "Machine/MachineTouch");
        Wait(2);
        Click(M + "UI/CoverPanel/CoverTouch");
        Wait(1.5f);
        Click(M + "UI/CoverPanel/CoverEggTouch");
        Wait(2);
        Assert.Equal(eggDisplay, Shown("UI/CoverPanel/Cover/egg"));
        Click(M + "UI/CoverPanel/CoverTouch");
        Wait(1.5f);
        Assert.Equal(eggDisplay, Shown("Machine/slots/egg"));
        Click(M + "Machine/NeedleTouch");
        Wait(2);
        Click(M + "UI/FlavorPanel/Container/flavor_3");
        Click(M + "UI/FlavorPanel/Container/Confirm");
        Wait(1.5f);
        Click(M + "Machine/NeedleTouch");
        Wait(3);
        for (int i = 1; i <= 5; i++) Assert.Equal(3, Shown("Machine/slots/egg_" + i));
        Click(M + "Machine/HandleTouch");
        Wait(4);
        Click(M + "Machine/MachineTouch");
        Wait(3);
        foreach (var (bar, item) in new[] { ("hat", 12), ("tag", 15), ("wrap", 4) })
        {
            Click(M + "UI/DecoraPanel/" + bar + "Btn");
            Wait(2);
            Click(M + "UI/DecoraPanel/Bord/Content/" + bar + "/decorate_" + item);
        }
        Assert.Equal(1, Shown("Decoration/tire_11"));
        Wait(1);
        Click("/Canvas/UI/NextBtn");
        Assert.True(Saw("scene Level3"));
        Assert.Equal(new[] { capsuleKeep, 12, 15, 4 }, new[] { "DiyCapsuleKeep", "DiyHatKeep", "DiyTagKeep", "DiyWrapKeep" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.False(Saw("exception"));
    }
}
