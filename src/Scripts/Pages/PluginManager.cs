/*
 * A lazily created singleton that persists across scenes, holds the platform plugins and turns
 * native callbacks into C# events. Each receiver maps the string "1" to success or granted and any
 * other string to failure. RequestPermission starts the photo-permission request, whose answer
 * comes back as OnPermissionAction.
 */
using System;
using UnityEngine;

public class PluginManager : MonoBehaviour
{
    static PluginManager m_instance;
    public static PluginManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<PluginManager>();
            }
            return m_instance;
        }
    }

    public InternalSDK internalSDk = new InternalSDK();
    public SharePlugin sharePlugin = new SharePlugin();
    public AdsPlugin adsPlugin = new AdsPlugin();
    public StorePlugin storePlugin = new StorePlugin();

    public event Action OnImageSaveSuccessed;
    public event Action OnImageSaveFailed;
    public event Action OnShareDidSuccessed;
    public event Action OnShareDidFailed;
    /// <summary>
    /// A plain field rather than an event, so assigning it replaces any earlier handler.
    /// </summary>
    public Action<bool> OnPermissionAction;

    public bool IsAdRemovedByIAP
    {
        // True only when the no-ads flag is stored as 1, which IapPopUp.Save writes after a
        // purchase or restore.
        get { return PlayerPrefs.GetInt(UnlockManager.no_ads, 0) == 1; }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void RequestPermission()
    {
        sharePlugin.RequestPhotoPermission();
    }

    // receivers of the phone's UnitySendMessage("PluginManager", ...)
    void OnPhotoPermission(string granted)
    {
        if (OnPermissionAction != null) OnPermissionAction(granted == "1");
    }

    void OnImageSaved(string success)
    {
        Action action = success == "1" ? OnImageSaveSuccessed : OnImageSaveFailed;
        if (action != null) action();
    }

    void OnShareResult(string success)
    {
        Action action = success == "1" ? OnShareDidSuccessed : OnShareDidFailed;
        if (action != null) action();
    }
}
