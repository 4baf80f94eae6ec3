/*
 * Gives each test class a fresh engine and helpers to drive it. The constructor resets scenes,
 * saves, unlock ids, store purchases and rewarded-video grants, then routes the host's output into
 * Printed, which Saw and Count search by substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a fresh engine: the example host's scenes, no objects, empty PlayerPrefs, unpaid store, no reward.
public abstract class EngineTest
{
    /// <summary>
    /// Collects every line the host prints, in order; tests check sounds, particles, scenes and ads
    /// through it.
    /// </summary>
    protected readonly List<string> Printed = new List<string>();

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "egg-game-tests")); // not the host's saves
        Scenes.RegisterAll();
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        UnlockManager.full_version = "full_version";
        UnlockManager.all_content = "all_content";
        UnlockManager.no_ads = "no_ads";
        StorePlugin.Bought.Clear();
        AdsPlugin.GrantRewardedVideo = false;
        // Assigned after the resets, so anything they might print does not land in this test's
        // list.
        EngineHost.Output = Printed.Add;
    }

    protected static void Load(string scene) => EngineHost.LoadScene(scene);
    protected static void Wait(float seconds) => EngineHost.Wait(seconds);
    protected static GameObject Find(string path) => Program.Path(path);
    protected static void Click(string path) => Program.Click(Program.Path(path));
    protected static void Drag(string path, string target) => Program.Drag(Program.Path(path), Program.Path(target));
    protected bool Saw(string text) => Printed.Any(line => line.Contains(text));
    protected int Count(string text) => Printed.Count(line => line.Contains(text));
}
