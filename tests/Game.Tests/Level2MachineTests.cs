/*
 * Drives the machine route of Level2: choosing an egg, dropping a capsule into it, the cover, the
 * needle, the flavour and the handle, then decorating and going on to Level3. OpenCapsules brings
 * either the Red or the Blue egg to its open capsule list. Each test then picks a capsule and
 * checks display indices on Slot and DisplaySpriteFrames components and the Diy* values saved for
 * Level3.
 */
using System.Linq;
using Bone2D;
using UnityEngine;
using Xunit;

public class Level2MachineTests : EngineTest
{
    /// <summary>
    /// M is the root of the machine game, and Content is the capsule panel's content holding
    /// DropButton and the capsule rows.
    /// </summary>
    const string M = "/GameView/MachineGame/", Content = M + "UI/CapsulePanel/Container/Content/";

    /// <summary>
    /// Reads the displayIndex of the Slot on the object at M + slot.
    /// </summary>
    int Shown(string slot) => Find(M + slot).GetComponent<Slot>().displayIndex;

    // From the select panel to the open capsule bars in the chosen egg.
    static void OpenCapsules(string egg)
    {
        Load("Level2");
        Wait(4);
        Click("/Canvas/SelectPanel/MachineBtn");
        Wait(3);
        // egg must be "Red" or "Blue", which builds the ChooseRedEgg or ChooseBlueEgg button and
        // that egg's own subtree.
        Click(M + "Choose" + egg + "Egg");
        Wait(2.5f);
        Click(M + egg + "Egg/slots/eggup_1/EggTouch");
        Wait(2);
        Click(Content + "DropButton");
        Wait(2);
    }

    // From the select panel to Level3 with the red egg, which shows display 1 in the cover and machine.
    [Fact]
    public void MachineMakesTheChosenEggAndGoesToLevel3()
    {
        OpenCapsules("Red");
        // capsule_normal3 is stored as 3 - 1 = 2, which is the frame the dropped capsule shows
        // below.
        Click(Content + "Normal/Viewport/Content/capsule_normal3");
        Click(Content + "DropButton");
        Wait(5);
        // The egg tool is dragged onto the lower half's collider to put the capsule in.
        Drag(M + "UI/EggTool", M + "RedEgg/slots/eggdown_1/EggCollider");
        Wait(1);
        Assert.Equal(2, Find(M + "RedEgg/slots/eggdown_1/Capsule").GetComponent<DisplaySpriteFrames>().displayIndex);
        Click(M + "RedEgg/slots/eggup_1/EggTouch");
        Wait(3.5f);
        Click(M + "Machine/MachineTouch");
        Wait(2);
        Click(M + "UI/CoverPanel/CoverTouch");
        Wait(1.5f);
        Click(M + "UI/CoverPanel/CoverEggTouch");
        Wait(2);
        Assert.Equal(1, Shown("UI/CoverPanel/Cover/egg"));
        Click(M + "UI/CoverPanel/CoverTouch");
        Wait(1.5f);
        Assert.Equal(1, Shown("Machine/slots/egg"));
        // The first needle tap opens the flavour panel. After flavor_3 is confirmed, a second tap
        // fills the egg slots.
        Click(M + "Machine/NeedleTouch");
        Wait(2);
        Click(M + "UI/FlavorPanel/Container/flavor_3");
        Click(M + "UI/FlavorPanel/Container/Confirm");
        Wait(1.5f);
        Click(M + "Machine/NeedleTouch");
        Wait(3);
        // All five egg_1..egg_5 slots show 3 after flavor_3.
        for (int i = 1; i <= 5; i++) Assert.Equal(3, Shown("Machine/slots/egg_" + i));
        Click(M + "Machine/HandleTouch");
        Wait(4);
        Click(M + "Machine/MachineTouch");
        Wait(3);
        // Hat 12 is in the 11–17 range, so tire_11 shows 12 - 11 = 1, which is checked after the
        // loop.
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
        // The keys hold capsule index 2 and the raw item numbers 12, 15 and 4, in that order.
        Assert.Equal(new[] { 2, 12, 15, 4 }, new[] { "DiyCapsuleKeep", "DiyHatKeep", "DiyTagKeep", "DiyWrapKeep" }.Select(k => PlayerPrefs.GetInt(k)));
        // No line containing "exception" was logged during the whole run.
        Assert.False(Saw("exception"));
    }

    // The blue egg's tool comes from the left; a senior capsule keeps 24 + its number - 1.
    [Fact]
    public void BlueEggAndSeniorCapsule()
    {
        OpenCapsules("Blue");
        Click(Content + "Surprise/Viewport/Content/capsule_senior2");
        Click(Content + "DropButton");
        Wait(5);
        // After the 5 s wait the tool sits at x = -190, compared to one decimal place.
        Assert.Equal(-190, ((RectTransform)Find(M + "UI/EggTool").transform).anchoredPosition.x, 1);
        Drag(M + "UI/EggTool", M + "BlueEgg/slots/eggdown_1/EggCollider");
        Wait(1);
        // capsule_senior2 shows 24 + 2 - 1 = 25.
        Assert.Equal(25, Find(M + "BlueEgg/slots/eggdown_1/Capsule").GetComponent<DisplaySpriteFrames>().displayIndex);
    }
}
