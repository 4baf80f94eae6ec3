/*
 * A popup that scales in from zero and works like the confirm popup. Create instantiates the
 * prefab under the root Canvas, and Show sets optional text, pauses play and animates the popup
 * in. A screen tap or YES reports true, while NO reports false. Close disables the component and
 * its buttons and scales the popup out, then resumes play, calls the callback with the result and
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CongratulationPopUpController : MonoBehaviour
{
	public static CongratulationPopUpController instance;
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

		container.localScale = Vector3.zero;
	}

	public void Show(string info,System.Action<bool> callBack)
	{
		if(!string.IsNullOrEmpty(info))
		{
			txtInfo.text = info;
		}

		Messenger.DispatchEvent(GameManager.EVENT_POPUP);
		Messenger.DispatchEvent(Director.EVENT_PAUSE);

		container.localScale = Vector3.zero;
		OnCallBack += callBack;

		mask.DOFade (0.5f, 0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0.5f);
		container.DOScale (Vector3.one, 0.7f).SetEase (Ease.OutQuart).SetDelay (0.5f);
	}

	/// <summary>
	/// Tapping anywhere counts as accepting; the enabled check ignores taps after Close has
	/// started.
	/// </summary>
	public void OnClickScreen()
	{
		if(!enabled) return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
		m_result = true;
		Close ();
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
		// The scale-out runs from 0.5s to 1.2s; the mask fade below waits 1s, so it completes at
		// 1.3s, after the container is gone.
		container.DOScale (0f, 0.7f).SetDelay (0.5f).SetEase (Ease.InQuart);
		mask.DOFade (0f, 0.3f).SetDelay (1f).OnComplete(()=>{
			Messenger.DispatchEvent(Director.EVENT_RESUME);
			if (OnCallBack != null) { OnCallBack (m_result); }
			Destroy (gameObject);
		});
	}

	public static CongratulationPopUpController Create()
	{
		RectTransform rt = Resources.Load<RectTransform> ("CongratulationPopUp");
		if (rt) {
			RectTransform ret = Instantiate (rt);
			ret.SetParent (GameObject.Find ("/Canvas").transform);
			ret.localScale = Vector3.one;
			ret.localPosition = Vector3.zero;
			return ret.GetComponent<CongratulationPopUpController> ();
		} else {
			return null;
		}
	}

	void OnDestroy()
	{
		instance = null;
	}
}
