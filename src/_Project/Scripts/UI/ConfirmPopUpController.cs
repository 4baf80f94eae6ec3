/*
 * A yes/no popup spawned from a prefab resource. The Create methods instantiate it under the root
 * Canvas, and Show fills in the text, pauses play and slides the popup in. A button click records
 * the answer and calls Close, which animates the popup out. Only when the mask fade ends does it
 * resume play, pass the answer to every subscribed callback and destroy the popup. The enabled
 * flag guards against a second click once closing has begun.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ConfirmPopUpController : MonoBehaviour
{
	public static ConfirmPopUpController instance;
	public Image mask;
	public RectTransform container;
	public Text txtInfo;

	bool m_result;
	public event System.Action<bool> OnCallBack;

	void Awake()
	{
		instance = this;

		Color color = mask.color;
		color.a = 0f;
		mask.color = color;

		container.anchoredPosition = new Vector2(0f, 1000f);
	}

	public void Show(string info,System.Action<bool> callBack)
	{
		if(!string.IsNullOrEmpty(info))
		{
			txtInfo.text = info;
		}

		Messenger.DispatchEvent(GameManager.EVENT_POPUP);
		Messenger.DispatchEvent(Director.EVENT_PAUSE);

		container.anchoredPosition = new Vector2(0f, 1000f);
		// Uses +=, so calling Show twice leaves both callbacks subscribed; Close clears them after
		// the single invocation.
		OnCallBack += callBack;

		mask.DOFade (0.5f, 0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0.5f);
		container.DOAnchorPosY (100f, 0.7f).SetEase (Ease.OutBack).SetDelay (0.5f);
	}

	public void OnClickYES()
	{
		if(!enabled) return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
		m_result = true;
		Close ();
	}

	public void OnClickNO()
	{
		if(!enabled) return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
		m_result = false;
		Close ();
	}

	void Close()
	{
		enabled = false;
		Button[] btns = GetComponentsInChildren<Button> ();
		foreach(Button b in btns)
		{
			b.enabled = false;
		}
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1f, 0.5f);
		container.DOAnchorPosY (1000f, 0.7f).SetEase (Ease.InBack).SetDelay (0.5f);
		// The mask fade starts after 1s and lasts 0.3s, so the callback fires about 1.3s after the
		// click, after the container's 0.5s delay and 0.7s slide-out have finished.
		mask.DOFade (0f, 0.3f).SetDelay (1f).OnComplete(()=>{			
			Messenger.DispatchEvent(Director.EVENT_RESUME);
			if (OnCallBack != null) { OnCallBack (m_result); }
			OnCallBack = null;
			Destroy (gameObject);
		});
	}

	public static ConfirmPopUpController CreateAlert()
	{
		RectTransform rt = Resources.Load<RectTransform> ("ConfirmPopUp");
		if (rt) {
			RectTransform ret = Instantiate (rt);
			ret.SetParent (GameObject.Find ("/Canvas").transform);
			ret.localScale = Vector3.one;
			ret.localPosition = Vector3.zero;
			return ret.GetComponent<ConfirmPopUpController> ();
		} else {
			return null;
		}
	}

	public static ConfirmPopUpController CreateRestart()
	{
		RectTransform rt = Resources.Load<RectTransform> ("RestartPopUp");
		if (rt) {
			RectTransform ret = Instantiate (rt);
			ret.SetParent (GameObject.Find ("/Canvas").transform);
			ret.localScale = Vector3.one;
			ret.localPosition = Vector3.zero;
			return ret.GetComponent<ConfirmPopUpController> ();
		} else {
			return null;
		}
	}

	void OnDestroy()
	{
		instance = null;
	}
}
