/*
 * Button handlers for shared UI: home loads the home page directly, the map button asks for
 * confirmation first, and share and store open their popups.
 */
using UnityEngine;
using DG.Tweening;

public class CommUIButtonController : MonoBehaviour
{
	void Start()
	{
		
	}

	public void OnClickHomeButton()
	{
		Loading.Create("HomePage", 1f);
	}

	public void OnClickMapButton()
	{
		ConfirmPopUpController popup = ConfirmPopUpController.CreateAlert();
		popup.Show (string.Empty, x => {
			if (x) {
				Loading.Create ("MapPage", 0f); 
			}
		});
	}

	public void OnClickShareButton()
	{
		BasePopUp.Show<SharePopUp> ("SharePopUp", null);
	}

	public void OnClickStore()
	{
		BasePopUp.Show<IapPopUp> ("IapPopUp", null);
	}
}
