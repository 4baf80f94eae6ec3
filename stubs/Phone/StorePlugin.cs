// Stand-in for the app store's native purchase plugin.
using System;
using UnityEngine;

public class StorePlugin
{
    // the store's answer; a test sets it to true to have purchases and restores paid
    public static bool Paid;

    public void Purchase(string productId, Action<bool> done)
    {
        EngineHost.Output?.Invoke("store purchase " + productId + ": " + (Paid ? "paid" : "not paid"));
        done(Paid);
    }

    public void Restore(Action<bool> done)
    {
        EngineHost.Output?.Invoke("store restore: " + (Paid ? "paid" : "not paid"));
        done(Paid);
    }
}
