/*
 * The unlock popup with purchase buttons, restore and a rewarded video. A paid purchase or a
 * restore saves each product's unlock, then sends the unlock-content and unlock-level messages
 * unless every product was no-ads; failures show an alert. A finished video calls the callback
 * from SetVideoUnlockCallback and closes the popup. Instance points at a popup from its start
 * until its close.
 */
using System;
using System.Linq;
using UnityEngine;

public class IapPopUp : BasePopUp
{
	public enum IapShopType
	{
		Full_Decora
	}

	public static IapPopUp Instance;

	[HideInInspector]
	public IapShopType shopType;
	private Action m_onVideoUnlocked;

	protected override void OnStart()
	{
		base.OnStart();
		Instance = this;
	}

	protected override void OnClose()
	{
		base.OnClose();
		// Cleared only if no newer popup has taken its place.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void SetVideoUnlockCallback(string id, Action onUnlocked)
	{
		m_onVideoUnlocked = onUnlocked;
	}

	public void OnClickFullVersion()
	{
		Buy(UnlockManager.full_version);
	}

	public void OnClickAllContent()
	{
		Buy(UnlockManager.all_content);
	}

	public void OnClickNoAds()
	{
		Buy(UnlockManager.no_ads);
	}

	public void OnClickRestore()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		PluginManager.Instance.storePlugin.Restore(productIds =>
		{
			// An empty result counts as nothing to restore.
			if (productIds.Length > 0)
			{
				foreach (string productId in productIds)
				{
					Save(productId);
				}
				// Sent once for all restored products, after all of them are saved.
				DispatchUnlock(productIds);
			}
			else
			{
				PluginManager.Instance.internalSDk.popAlertDialog("Nothing to restore: no purchase was found.");
			}
		});
	}

	public void OnClickWatchVideo()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		PluginManager.Instance.adsPlugin.ShowRewardedVideo(granted =>
		{
			if (granted)
			{
				if (m_onVideoUnlocked != null)
				{
					// The unlock callback runs before the popup closes.
					m_onVideoUnlocked();
				}
				Close();
			}
			else
			{
				PluginManager.Instance.internalSDk.popAlertDialog("The video was not finished, nothing was unlocked.");
			}
		});
	}

	void Buy(string productId)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		PluginManager.Instance.storePlugin.Purchase(productId, paid =>
		{
			if (paid)
			{
				Save(productId);
				DispatchUnlock(productId);
			}
			else
			{
				PluginManager.Instance.internalSDk.popAlertDialog("The purchase was not completed, nothing was unlocked.");
			}
		});
	}

	void Save(string productId)
	{
		if (productId == UnlockManager.full_version)
		{
			UnlockManager.instance.SaveUnlockFullVersion();
		}
		else if (productId == UnlockManager.all_content)
		{
			UnlockManager.instance.SaveUnlockAllContent();
		}
		else
		{
			// Any id other than full version and all content lands here and sets the no-ads flag
			// that IsAdRemovedByIAP reads.
			PlayerPrefs.SetInt(UnlockManager.no_ads, 1);
			PlayerPrefs.Save();
		}
	}

	void DispatchUnlock(params string[] productIds)
	{
		if (productIds.All(id => id == UnlockManager.no_ads)) return; // no ads unlocks no content
		// A mix such as no-ads plus full version still sends both messages.
		Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_CONTENT);
		Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_LEVEL);
	}
}
