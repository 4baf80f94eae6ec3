/*
 * A spin-wheel reward popup: clicking spin picks a random slot, starts the particles and turns the
 * wheel. When the wheel stops, the chosen child of content pulses, then is moved under the finish
 * mask and flown to the light image.
 */
using UnityEngine;
using DG.Tweening;

public class FinishRewardPopUp : BasePopUp
{
	public UnityEngine.UI.Image bg;
	public UnityEngine.UI.Image btnSpin;
	public UnityEngine.UI.Image spinContent;
	public Transform content;
	public AnimationCurve spineCurveEase;

	[Space]
	public ParticleSystem[] particles;
	public Transform finishMask;
	public Transform lightImage;

	[Header("数据")]
	public TextAsset csv;
	public Data[] datas;


	[System.Serializable]
	public class Data
	{
		public string lv;
		public string id;
		public string img;
	}


	public System.Action OnComplete;

	int _rewardIndex;
	public bool autoMap=true;

	protected override void OnStart()
	{
		base.OnStart ();
	}

	public void OnClickSpin()
	{
		if(enabled)
		{
			// Integer Range excludes the upper bound, so the index is 0 to 4 and selects the
			// matching child of content.
			_rewardIndex=UnityEngine.Random.Range(0,5);
			btnSpin.raycastTarget=false;
			DOTween.Kill(btnSpin.gameObject, false);

			PlayParticles(true);
			// A relative turn of six full rotations plus 60 degrees per slot; for index 3 that is
			// -2160-180 = -2340 degrees over 8 seconds.
			spinContent.transform.DORotate(new Vector3(0,0,-360*6-_rewardIndex*60), 8,RotateMode.Fast).SetRelative().SetEase(spineCurveEase).OnComplete(OnSpinComplete);
		}
	}

	void OnSpinComplete()
	{
		var rewardImage=content.GetChild(_rewardIndex);
		Vector3 scale=Vector3.one;
		float time=1;
		float size=0.2f;
		DG.Tweening.Sequence s=DOTween.Sequence();

		// Pulses to 1.2 over 0.5s, then back to 1 over 0.5s, before the reward moves.
		s.Append(rewardImage.DOScale(scale*(1+size),time/2));
		s.Append(rewardImage.DOScale(new Vector3(scale.x,scale.y,1),time/2));
		s.Play().OnComplete(()=>{
			ShowRewardAnimation();
		});
	}

	void ShowRewardAnimation()
	{
		var rewardImage=content.GetChild(_rewardIndex);

		finishMask.gameObject.SetActive(true);
		rewardImage.SetParent(finishMask);
		rewardImage.DOMove(lightImage.position,0.5f); 
		rewardImage.DOScale(Vector3.one*1.2f,0.5f);
	}

	void PlayParticles(bool play)
	{
		if(play)
		{
			foreach (var item in particles)
			{
				item.Play();
			}
		}
		else
		{
			foreach (var item in particles)
			{
				item.Stop();
			}
		}
	}

	public override void Close ()
	{
		base.Close ();
	}
}
