/*
 * Keeps the game's unlock and progress state in PlayerPrefs behind a lazily created singleton. The
 * full-version and all-content purchases are flags stored under the purchase-id keys
 * LaunchPageManager sets at startup. Rewarded-video unlocks store a tick timestamp under the item
 * id and stay open for 24 hours. It also tracks the current level, the highest unlocked role
 * index, the rate-us flag and a level completion count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnlockManager
{
    public const string Level1 = "Level1";
    public const string Level2 = "Level2";
    public const string Level3 = "Level3";
    public const string Level4 = "Level4";
    public const string Level5 = "Level5";
    public const string Level6 = "Level6";
    private static UnlockManager m_instance;
    public static string downloadLink = string.Empty;
    public static int currentLv = 1;
    /// <summary>
    /// Each of these three strings is also the PlayerPrefs key under which 1 marks that purchase as
    /// owned.
    /// </summary>
    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string no_ads = "no_ads";

    /// <summary>
    /// Created on first access with no Init call, so currentLv stays at 1 until Init reads the
    /// saved value.
    /// </summary>
    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }

            return m_instance;
        }
    }

    public void Init()
    {
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public int GetUnlockRoleIndex()
    {
        return PlayerPrefs.GetInt("UnlockRoleIndex", 0);
    }

    /// <summary>
    /// Only raises the stored index: a value at or below the saved one is ignored and nothing is
    /// written.
    /// </summary>
    public void SetUnlockRoleIndex(int value)
    {
        int roleIndex = GetUnlockRoleIndex();
        if (roleIndex < value)
        {
            PlayerPrefs.SetInt("UnlockRoleIndex", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Resets the role index to 1, not to the read default of 0, because SetUnlockRoleIndex cannot
    /// lower it.
    /// </summary>
    public void ResetUnlockRoleIndex()
    {
        PlayerPrefs.SetInt("UnlockRoleIndex", 1);
        currentLv = 1;
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    //##############```以下為儲存關卡開啟狀態相關方法``#####################################

    public bool GetUnlockFullVersion()
    {
        // Full version counts as owned if its own flag is 1, or if all content was bought and ads
        // were removed by purchase.
        var ret = PlayerPrefs.GetInt(full_version, 0);

        if (ret == 1)
            return true;

        var ret1 = PlayerPrefs.GetInt(all_content, 0);

        if (ret1 == 1 && PluginManager.Instance.IsAdRemovedByIAP)
            return true;

        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
        // Buying the full version also raises the role index to at least 5.
        SetUnlockRoleIndex(5);
    }

    /// <summary>
    /// All content counts as owned when either the full-version flag or the all-content flag is 1.
    /// </summary>
    public bool GetUnlockAllContent()
    {
        var ret = PlayerPrefs.GetInt(full_version, 0);

        if (ret == 1)
            return true;

        var ret1 = PlayerPrefs.GetInt(all_content, 0);

        if (ret1 == 1)
            return true;

        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

    public bool GetMapSceneUnlockStatus(string id)
    {
        if (GetUnlockFullVersion())
            return true;

        // A map scene is unlocked by the full version or by any positive value saved under its id.
        return PlayerPrefs.GetInt(id, 0) > 0;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        PlayerPrefs.SetInt(id, 1);
        PlayerPrefs.Save();
    }

    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;

        // All-content owners unlock only icons whose shop type is Full_Decora. Other icons still
        // need the full version or a video unlock.
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora &&
            PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }

        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            if (PlayerPrefs.HasKey(icon.id))
            {
                var endTime = Int64.Parse(PlayerPrefs.GetString(icon.id));
                // Ticks are 100 ns units, so multiplying by 1e-7 gives seconds and dividing by
                // 3600 gives hours. A video watched 12 hours ago gives 432,000,000,000 ticks,
                // which is 43,200 s or 12 h, under 24, so it is unlocked.
                var hour = (DateTime.Now.Ticks - endTime) * 0.0000001f / 3600;
                if (hour < 24)
                    return true;
            }
        }

        return false;
    }

    public bool GetSpriteUnlockStatus(SpriteTouchLock icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;

        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora &&
            PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }

        if (icon.lockType == SpriteTouchLock.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            if (PlayerPrefs.HasKey(icon.id))
            {
                var endTime = Int64.Parse(PlayerPrefs.GetString(icon.id));
                var hour = (DateTime.Now.Ticks - endTime) * 0.0000001f / 3600;
                if (hour < 24)
                    return true;
            }
        }

        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            // Stores the unlock time in ticks as a string, because an int preference cannot hold a
            // 64-bit value. The 24-hour window is measured from this moment.
            PlayerPrefs.SetString(icon.id, (DateTime.Now.Ticks).ToString());
            PlayerPrefs.Save();
        }
    }

    public void SaveSpriteIconUnlock(SpriteTouchLock icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, (DateTime.Now.Ticks).ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Checks only the video timestamp for the id, ignoring both purchase flags.
    /// </summary>
    public bool GetIDUnlockStatus(string id)
    {
        if (PlayerPrefs.HasKey(id))
        {
            var endTime = Int64.Parse(PlayerPrefs.GetString(id));
            var hour = (DateTime.Now.Ticks - endTime) * 0.0000001f / 3600;
            if (hour < 24)
                return true;
        }
        else
        {
        }

        return false;
    }

    public void SaveById(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            PlayerPrefs.SetString(id, (DateTime.Now.Ticks).ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Tools ignore the all-content purchase: only the full version or a recent video unlock opens
    /// them.
    /// </summary>
    public bool GetToolUnlockStatus(BaseTool icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;

        if (icon.lockType == BaseTool.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            if (PlayerPrefs.HasKey(icon.id))
            {
                var endTime = Int64.Parse(PlayerPrefs.GetString(icon.id));
                var hour = (DateTime.Now.Ticks - endTime) * 0.0000001f / 3600;
                if (hour < 24)
                    return true;
            }
        }

        return false;
    }

    public void SaveToolUnlock(BaseTool icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, (DateTime.Now.Ticks).ToString());
            PlayerPrefs.Save();
        }
    }


    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        var ret = PlayerPrefs.GetInt("rate_us", 0);
        return ret == 1;
    }

    public void SaveLvCompleteCount()
    {
        // Read, add one, write: each call raises the saved count by one, starting from 0.
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        var ret = PlayerPrefs.GetInt("lv_complete_count", 0);
        return ret;
    }
}
