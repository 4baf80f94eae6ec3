// Stand-in for the app store's native purchase plugin.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StorePlugin
{
    // the product ids the player has bought: empty, only a test's own call adds to it
    public static readonly HashSet<string> Bought = new HashSet<string>();

    public void Purchase(string productId, Action<bool> done)
    {
        bool paid = Bought.Contains(productId);
        EngineHost.Output?.Invoke("store purchase " + productId + ": " + (paid ? "paid" : "not paid"));
        done(paid);
    }

    public void Restore(Action<string[]> done)
    {
        EngineHost.Output?.Invoke("store restore: " + (Bought.Count > 0 ? string.Join(", ", Bought) : "not paid"));
        done(Bought.ToArray());
    }
}
