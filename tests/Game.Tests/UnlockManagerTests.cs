/*
 * Checks UnlockManager's saved unlock rules straight through its singleton instance, with no level
 * loaded. Full version implies all content, the Level3 map and a role index of 5. All content
 * counts as full version only once no_ads is also set. An id unlock lapses once its stored tick
 * time is over 24 hours old.
 */
using System;
using UnityEngine;
using Xunit;

public class UnlockManagerTests : EngineTest
{
    [Fact]
    public void FullVersionUnlocksEverything()
    {
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());
        UnlockManager.instance.SaveUnlockFullVersion();
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level3));
        Assert.Equal(5, UnlockManager.instance.GetUnlockRoleIndex());
    }

    [Fact]
    public void AllContentCountsAsFullVersionOnlyWithNoAds()
    {
        UnlockManager.instance.SaveUnlockAllContent();
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());
        PlayerPrefs.SetInt(UnlockManager.no_ads, 1);
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
    }

    [Fact]
    public void VideoUnlockHoldsFor24Hours()
    {
        UnlockManager.instance.SaveById("Level2_tool_BrushTool");
        Assert.True(UnlockManager.instance.GetIDUnlockStatus("Level2_tool_BrushTool"));
        // Overwrites the saved ticks with a time 25 hours back, one hour past the window.
        PlayerPrefs.SetString("Level2_tool_BrushTool", DateTime.Now.AddHours(-25).Ticks.ToString());
        Assert.False(UnlockManager.instance.GetIDUnlockStatus("Level2_tool_BrushTool"));
        // An id never saved reads as locked.
        Assert.False(UnlockManager.instance.GetIDUnlockStatus("never_unlocked"));
    }
}
