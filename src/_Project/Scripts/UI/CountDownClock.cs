/*
 * Shows a countdown clock overlay. Show instantiates it under the Canvas-tagged object with the
 * armature hidden and the mask clear, and the caller then runs StartAnimation. That fades in the
 * mask, grows the armature and plays its counting animation with clock music while background
 * music is muted. When the animation ends, music is restored, the clock shrinks away and
 * OnCountDownDone fires.
 */
using UnityEngine;
using Bone2D;
using DG.Tweening;
using UnityEngine.UI;

public class CountDownClock : MonoBehaviour
{
	public event System.Action<CountDownClock> OnCountDownDone;
	protected Armature clockArmature;
	protected Image bgMask;

	public static CountDownClock Show()
	{
		Transform clock=Object.Instantiate<Transform>(Resources.Load<Transform>("CountDownClock"));
		var canvas=GameObject.FindGameObjectWithTag("Canvas");
		clock.SetParent(canvas.transform);
		clock.localScale=Vector3.one;
		clock.localPosition=Vector3.zero;
		return clock.GetComponent<CountDownClock>();
	}

	void Awake()
	{
		clockArmature=GetComponentInChildren<Armature>();
		clockArmature.transform.localScale=Vector3.zero;
		clockArmature.PlayAnimation("1standby");

		bgMask=transform.Find("Mask").GetComponent<Image>();
		bgMask.color=Color.clear;
	}

	void Start ()
	{

	}

	public void StartAnimation()
	{
		bgMask.DOFade(0.6f,0.5f).OnComplete(()=>{
			clockArmature.transform.DOScale(Vector3.one*100f,0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
				clockArmature.PlayAnimation("2work",OnClockCountAnimationDone,0f);
				AudioManager.Instance.PlayMusic("clock",1f,true,false);
				AudioManager.Instance.bgMusicVolume=0f;
			});
		});
	}

	void OnClockCountAnimationDone()
	{
		AudioManager.Instance.bgMusicVolume=1f;
		AudioManager.Instance.StopMusicByPath("clock");
		clockArmature.transform.DOScale(Vector3.zero,0.5f).SetEase(Ease.InBack).OnComplete(()=>{
			bgMask.DOFade(0f,0.5f).OnComplete(()=>{
			});
			// Raised when the shrink ends, without waiting for the mask fade that has just
			// started.
			if(OnCountDownDone!=null) OnCountDownDone(this);
		});
	}
}
