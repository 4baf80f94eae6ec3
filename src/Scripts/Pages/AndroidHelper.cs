using UnityEngine;

public static class AndroidHelper
{
    // the Android store's Java side (Google Play or Amazon: its static platformCode tells which)
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        return new AndroidJavaObject("com.android.iap.IapManager");
    }
}
