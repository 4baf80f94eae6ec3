/*
 * Shows gameplay hints and effects in response to Messenger events. While the component is enabled
 * it listens for tap, lean, star and eat events, and it removes the same listeners when disabled.
 * Each indicator or particle prefab is loaded and instantiated under this object on first use,
 * then reused, being reactivated and moved on later calls.
 */
using UnityEngine;

using DG.Tweening;

public class GameIndicatior : MonoBehaviour
{
	public const string EVENT_SHOW_EAT_PARTICLE="EVENT_SHOW_EAT_PARTICLE";
	public const string EVENT_SHOW_STAR="EVENT_SHOW_STAR";
	public const string EVENT_SHOW_TAP="EVENT_SHOW_TAP";
	public const string EVENT_HIDE_TAP="EVENT_HIDE_TAP";
	public const string EVENT_SHOW_LEAN="EVENT_SHOW_LEAN";
	public const string EVENT_HIDE_LEAN="EVENT_HIDE_LEAN";

	Transform tapIndicator;
	Transform leanIndicator;
	Particle2DUGUI starParticle;
	ParticleSystem eatParticle;

	void Start ()
	{

	}

	public void ShowTap(Vector3 worldPosition)
	{
		// The first call creates the indicator at the given position; later calls just reactivate
		// and move it.
		if(tapIndicator==null)
		{
			Transform indicator=Resources.Load<Transform>("TapIndicator");
			tapIndicator=Instantiate(indicator);
			tapIndicator.SetParent(transform);
			tapIndicator.position=worldPosition;
			tapIndicator.localScale=Vector3.one;
		}
		else
		{
			tapIndicator.gameObject.SetActive(true);
			tapIndicator.position=worldPosition;
		}
	}

	public void HideTap()
	{
		if(tapIndicator!=null) tapIndicator.gameObject.SetActive(false);
	}

	public void ShowLean(Vector3 worldPosition,bool directionRight=false)
	{
		if(leanIndicator==null)
		{
			Transform indicator=Resources.Load<Transform>("LeanIndicator");
			leanIndicator=Instantiate(indicator);
			leanIndicator.SetParent(transform);
			leanIndicator.position=worldPosition;
			leanIndicator.localScale=Vector3.one;
		}
		else
		{
			leanIndicator.gameObject.SetActive(true);
			leanIndicator.position=worldPosition;
		}

		// Stops the looping swing from an earlier call so tweens don't stack on the same
		// transform.
		leanIndicator.DOKill();
		var angle=directionRight?new Vector3(0,0,-10):new Vector3(0,0,10);
		leanIndicator.transform.localEulerAngles=angle;
		// Swings 20 degrees relative to the start angle and back forever, 0.5s each way: facing
		// right it rocks between -10 and 10, otherwise between 10 and 30.
		leanIndicator.transform.DOLocalRotate(new Vector3(0,0,20),0.5f,RotateMode.Fast).SetRelative().SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutQuad);
		var scale=leanIndicator.transform.localScale;
		// Mirrors the indicator horizontally when it points right.
		scale.x=directionRight?-1:1;
		leanIndicator.transform.localScale=scale;
	}

	public void HideLean()
	{
		if(leanIndicator!=null)
		{
			// Kills the looping swing before hiding, so ShowLean starts it afresh.
			leanIndicator.DOKill();
			leanIndicator.gameObject.SetActive(false);
		}
	}

	void ShowStar(Vector3 worldPosition)
	{
		// The sound plays on every call, even when the particle is reused.
		AudioManager.Instance.PlaySoundEffect("Sounds/Magic zing", 1f, 0f);
		if(starParticle==null)
		{
			Particle2DUGUI star=Resources.Load<Particle2DUGUI>("UGUIStar");
			starParticle=Instantiate(star);
			starParticle.transform.SetParent(transform);
			starParticle.transform.position=worldPosition;
			starParticle.transform.localScale=Vector3.one;
		}
		else
		{
			starParticle.gameObject.SetActive(true);
			starParticle.transform.position=worldPosition;
		}

		starParticle.Play();
	}

	void ShowEatParticle(Vector3 worldPosition)
	{
		if(eatParticle==null)
		{
			ParticleSystem eat=Resources.Load<ParticleSystem>("EatParticle");
			eatParticle=Instantiate(eat);
			eatParticle.transform.SetParent(transform);
			eatParticle.transform.position=worldPosition;
			eatParticle.transform.localScale=Vector3.one;
		}
		else
		{
			// While the effect is still playing, new requests are dropped and the effect is not
			// moved; otherwise it is cleared and replayed at the new position.
			if(eatParticle.isPlaying) return;
			eatParticle.Clear();
			eatParticle.Play();
			eatParticle.transform.position=worldPosition;
		}
	}

	void OnEnable()
	{
		Messenger.AddListener<Vector3>(EVENT_SHOW_TAP, ShowTap);
		Messenger.AddListener(EVENT_HIDE_TAP, HideTap);

		// ShowLean's default argument does not apply here: dispatches of this event must supply
		// both the position and the direction.
		Messenger.AddListener<Vector3,bool>(EVENT_SHOW_LEAN, ShowLean);
		Messenger.AddListener(EVENT_HIDE_LEAN, HideLean);

		Messenger.AddListener<Vector3>(EVENT_SHOW_STAR, ShowStar);

		Messenger.AddListener<Vector3>(EVENT_SHOW_EAT_PARTICLE, ShowEatParticle);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<Vector3>(EVENT_SHOW_TAP, ShowTap);
		Messenger.RemoveListener(EVENT_HIDE_TAP, HideTap);

		Messenger.RemoveListener<Vector3,bool>(EVENT_SHOW_LEAN, ShowLean);
		Messenger.RemoveListener(EVENT_HIDE_LEAN, HideLean);

		Messenger.RemoveListener<Vector3>(EVENT_SHOW_STAR, ShowStar);

		Messenger.RemoveListener<Vector3>(EVENT_SHOW_EAT_PARTICLE, ShowEatParticle);
	}
}
