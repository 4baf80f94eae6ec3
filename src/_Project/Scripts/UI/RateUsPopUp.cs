/*
 * Two popup buttons, both ignored while the component is disabled: each plays the click sound and
 * closes; Rate first calls SaveRateused and opens the download link if one is set.
 */
using UnityEngine;

public class RateUsPopUp : BasePopUp
{
	public void OnClickRate()
	{
		if (!enabled) return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		UnlockManager.instance.SaveRateused();
		if (!string.IsNullOrEmpty(UnlockManager.downloadLink))
		{
			Application.OpenURL(UnlockManager.downloadLink);
		}
		Close();
	}

	public void OnClickLater()
	{
		if (!enabled) return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		Close();
	}
}
