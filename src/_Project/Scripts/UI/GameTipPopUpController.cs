/*
 * A single-button tip popup. CreateAlert instantiates the prefab under the object tagged Canvas,
 * and Show pauses play, sets the tip text, fades in the mask and scales the box in. The close
 * button scales it out, resumes play, runs the callback and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTipPopUpController : MonoBehaviour
{
	public static GameTipPopUpController instance;
	public Image mask;
	public RectTransform container;
	public Text word;

	public event System.Action OnCallBack;

	void Awake()
	{
		instance = this;

		Color color = mask.color;
		color.a = 0f;
		mask.color = color;

		container.localScale = Vector3.zero;
	}

	public void Show(string tip,System.Action callBack)
	{
		Messenger.DispatchEvent(Director.EVENT_PAUSE);
		Messenger.DispatchEvent(GameManager.EVENT_POPUP);
		word.text = tip;

		mask.DOFade (0.5f, 0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0f);
		container.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack).SetDelay (0.2f);
		OnCallBack += callBack;
	}

	public void OnClickClose()
	{
		// Close disables the component, so this check ignores further clicks during the closing
		// animation.
		if(!enabled) return;
		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
		Close ();
	}

	void Close()
	{
		enabled = false;
		mask.DOFade (0f, 0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1f, 0f);
		// Resume, callback and destroy wait for the 0.3s scale-out; the 0.25s mask fade finishes
		// first.
		container.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack).OnComplete(()=>{
			Messenger.DispatchEvent(Director.EVENT_RESUME);
			if (OnCallBack != null) { OnCallBack (); };
			Destroy (gameObject);
		});
	}

	public static GameTipPopUpController CreateAlert()
	{
		RectTransform rt = Resources.Load<RectTransform> ("GameTipAlertPop");
		if (rt) {
			RectTransform ret = Instantiate (rt);
			ret.SetParent (GameObject.FindGameObjectWithTag("Canvas").transform);
			ret.localScale = Vector3.one;
			ret.localPosition = Vector3.zero;
			return ret.GetComponent<GameTipPopUpController> ();
		} else {
			return null;
		}
	}

	void OnDestroy()
	{
		instance = null;
	}
}
