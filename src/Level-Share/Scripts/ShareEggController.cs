/*
 * Runs a grid of eggs that slide in, grow into a masked overlay when tapped and crack on further
 * taps. Start scales every egg and the diy egg to zero and hooks them all to OnEggClick. StartGame
 * resets the eggs and, while isFirstEnter is set, swaps one random slot for a clone of the diy
 * egg. It then shifts the eggs sideways and slides them back in. currentShareEggList holds the
 * eggs not yet opened, and currentShareEgg is the one shown in the mask, null between eggs. When
 * the last egg is handled, a popup either restarts the round through HideAndResetAllEggs or loads
 * the map.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using DG.Tweening;

public class ShareEggController : MonoBehaviour
{
	public Transform mask;
	public ShareEgg diyEgg;

	/// <summary>
	/// Taken from this object in Awake. UpdateCellSize rewrites its padding and cell width.
	/// </summary>
	private UnityEngine.UI.GridLayoutGroup gridLayoutGroup;
	private RectTransform canvas;
	/// <summary>
	/// Every ShareEgg found under this object in Awake. These are the fixed originals that ResetEgg
	/// resets.
	/// </summary>
	private System.Collections.Generic.List<ShareEgg> shareEggList;
	/// <summary>
	/// Working copy rebuilt by ResetEgg. ShowEgg removes each egg as it is opened, so an empty list
	/// means the round is over.
	/// </summary>
	private System.Collections.Generic.List<ShareEgg> currentShareEggList;
	/// <summary>
	/// Snapshot of the round that includes the diy clone. HideAndResetAllEggs hides these eggs once
	/// and then clears the list.
	/// </summary>
	private System.Collections.Generic.List<ShareEgg> firstShareEggList;

	private ShareEgg currentShareEgg;
	/// <summary>
	/// Clone of diyEgg that stands in for one random original. It is destroyed and recreated
	/// whenever ResetEgg builds a new clone.
	/// </summary>
	private ShareEgg tempEgg;
	private int clickCount;

	private bool isFirstEnter = true;
	private bool isFirstReset = true;

	void Awake()
	{
		gridLayoutGroup = GetComponent<UnityEngine.UI.GridLayoutGroup>();
		canvas = GameObject.FindGameObjectWithTag("Canvas").transform.GetComponent<RectTransform>();
		shareEggList = new System.Collections.Generic.List<ShareEgg>(GetComponentsInChildren<ShareEgg>());
	}

	IEnumerator Start()
	{
		diyEgg.transform.localScale = Vector3.zero;
		diyEgg.onClick.AddListener(OnEggClick);

		foreach (var egg in shareEggList)
		{
			egg.transform.localScale = Vector3.zero;
			egg.onClick.AddListener(OnEggClick);
		}
		// Waits one fixed update, so the grid is sized after the first frame rather than in Awake.
		yield return new WaitForFixedUpdate();
		UpdateCellSize();
	}

	void UpdateCellSize()
	{
		// Adds half of (canvas height − 1136) to the current top padding. For example, a canvas
		// 1336 tall adds 100, and one 1036 tall subtracts 50.
		gridLayoutGroup.padding = new RectOffset(0, 0, gridLayoutGroup.padding.top + ((int)canvas.sizeDelta.y - 1136) / 2, 0);
		gridLayoutGroup.cellSize = new Vector2(canvas.sizeDelta.x, gridLayoutGroup.cellSize.y);
	}

	public void StartGame()
	{
		ResetEgg();
	}

	private void ResetEgg()
	{
		// The interstitial is skipped on the very first reset and whenever ads were removed by
		// purchase.
		if (!PluginManager.Instance.IsAdRemovedByIAP && !isFirstReset)
		{
			AdsManager.Instance.ShowInterstitialWithLoading();
		}
		isFirstReset = false;

		// reset each egg to original
		foreach (var egg in shareEggList)
		{
			egg.ResetData();
			// Originals stay at scale zero unless they are in currentShareEggList, so an egg
			// replaced by the clone remains invisible.
			egg.transform.localScale = Vector3.zero;
		}

		// copy egg list
		var tempList = new System.Collections.Generic.List<ShareEgg>(shareEggList);
		var count = tempList.Count;

		currentShareEggList = new System.Collections.Generic.List<ShareEgg>(shareEggList);
		currentShareEgg = null;

		// replace a random egg with a copy of the DIY egg
		if (isFirstEnter)
		{
			if (tempEgg != null)
			{
				Destroy(tempEgg.gameObject);
			}
			var rand = Random.Range(0, currentShareEggList.Count);
			tempEgg = Instantiate(diyEgg).GetComponent<ShareEgg>();
			// The clone takes over the replaced egg's slot parent and child scale, so
			// HandleShareEgg later puts it back in that slot.
			tempEgg.originParent = currentShareEggList[rand].originParent;
			tempEgg.originChildScale = currentShareEggList[rand].originChildScale;
			tempEgg.transform.GetChild(0).localScale = tempEgg.originChildScale;
			tempEgg.ResetData();
			
			tempEgg.transform.localPosition = Vector3.zero;
			tempEgg.onClick.AddListener(OnEggClick);
			// RemoveAt followed by Insert at the same index keeps the grid order and only swaps
			// which egg fills that slot.
			currentShareEggList.RemoveAt(rand);
			currentShareEggList.Insert(rand, tempEgg);

			firstShareEggList = new System.Collections.Generic.List<ShareEgg>(currentShareEggList);
		}

		// move all eggs to left to prepare showing
		foreach (var egg in currentShareEggList)
		{
			// Eggs come back to full scale and are pushed sideways, then ShowAllEggs slides them
			// back.
			egg.transform.localScale = Vector3.one;
			SetupTransform(egg.transform);
		}

		StartCoroutine(ShowAllEggs());
	}

	// show an egg
	private void ShowEgg(ShareEgg shareEgg)
	{
		Level3.LevelPageManager.Instance.uiController.NoticeShare();

		// Stops the slide and shake tweens first, so they don't keep moving the egg after it moves
		// into the mask.
		shareEgg.transform.DOKill();
		if (shareEgg == tempEgg)
		{
			AudioManager.Instance.PlaySoundEffect("Vo/20", 1.0f, 0);
			shareEgg.transform.Find("toyegg/slots/Egg shadow/Egg shadow").gameObject.SetActive(false);
		}
		mask.gameObject.SetActive(true);
		// Reparents the egg to the mask overlay. It starts at 8× and shrinks to 3.5× over 0.5 s,
		// with toucher disabled until the shrink finishes.
		shareEgg.transform.SetParent(mask);
		shareEgg.transform.localPosition = new Vector3(0f, 50f, 0f);
		shareEgg.transform.localScale = Vector3.one * 8f;
		shareEgg.toucher.enabled = false;

		shareEgg.transform.DOScale(Vector3.one * 3.5f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			shareEgg.toucher.enabled = true;
		});

		currentShareEgg = shareEgg;
		clickCount = 0;

		// Once shown, the egg no longer counts toward the eggs still to open, even before it
		// cracks.
		currentShareEggList.Remove(currentShareEgg);
	}

	// action when click an egg
	private void OnEggClick(ShareEgg shareEgg)
	{
		// complete and not current -> ignore
		if (shareEgg.isComplete && shareEgg != currentShareEgg)
		{
			// A finished egg that isn't on display ignores taps, so opened eggs can't be shown
			// again.
			return;
		}

		// current -> crack
		if (shareEgg == currentShareEgg)
		{
			clickCount++;
			RandomLaugh();
			// crack egg if not complete, complete anim if complete
			if (!shareEgg.Crack())
			{
				ShareEggCompleteAnim(shareEgg);
			}
		}
		else
		{ // show this egg
			ShowEgg(shareEgg);
		}
	}

	private void RandomLaugh()
	{
		// Range(0, 6) gives 0–5, so only 1 tap in 6 plays a voice line.
		if (Random.Range(0, 6) != 1)
		{
			return;
		}
		// Range(1, 8) gives 1–7, one case for each of the seven clips.
		switch (Random.Range(1, 8))
		{
			case 1:
				AudioManager.Instance.PlaySoundEffect("Vo/suprise", 1.0f, 0);
				break;
			case 2:
				AudioManager.Instance.PlaySoundEffect("Vo/itisamazing", 1.0f, 0);
				break;
			case 3:
				AudioManager.Instance.PlaySoundEffect("Vo/adorabel", 1.0f, 0);
				break;
			case 4:
				AudioManager.Instance.PlaySoundEffect("Vo/awsome", 1.0f, 0);
				break;
			case 5:
				AudioManager.Instance.PlaySoundEffect("Vo/great", 1.0f, 0);
				break;
			case 6:
				AudioManager.Instance.PlaySoundEffect("Vo/chuckle1", 1.0f, 0);
				break;
			case 7:
				AudioManager.Instance.PlaySoundEffect("Vo/chuckle2", 1.0f, 0);
				break;
		}
	}
	private void ShareEggCompleteAnim(ShareEgg shareEgg)
	{
		Level3.LevelPageManager.Instance.toyParticle.Play();

		// Range(1, 5) gives 1–4, picking one of four finishes. Each finish blocks input and then
		// hands the egg to HandleShareEgg. Case 1 takes 1 + 0.3 s, case 2 takes 0.6 s, case 3
		// takes 0.1 + 0.3 + 0.3 s and case 4 takes 0.3 + 0.6 + 0.2 s.
		var rand = Random.Range(1, 5);
		switch (rand)
		{
			case 1:
				BlockLayer.Show("BlockLayer2");
				shareEgg.toucher.baseScale = Vector3.one * 3;
				shareEgg.toucher.Anim();
				AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_1", 1.0f, 0);
				shareEgg.transform.DORotate(new Vector3(0, 0, 720), 1.0f).SetRelative().OnComplete(()=>
				{
					StartCoroutine(DelayCallback(0.3f, () =>
					{
						HandleShareEgg(shareEgg);
						BlockLayer.Remove();
					}));
				});
				break;
			case 2:
				BlockLayer.Show("BlockLayer2");
				shareEgg.toucher.baseScale = Vector3.one * 4;
				shareEgg.toucher.Anim();
				AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_2", 1.0f, 0);

				StartCoroutine(DelayCallback(0.6f, () =>
				{
					HandleShareEgg(shareEgg);
					BlockLayer.Remove();
				}));
				break;
			case 3:
				BlockLayer.Show("BlockLayer2");
				shareEgg.toucher.baseScale = Vector3.one * 3;
				shareEgg.toucher.Anim();
				AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_3", 1.0f, 0);
				shareEgg.transform.DOScale(Vector3.one * 2f, 0.3f).SetDelay(0.1f).SetRelative().OnComplete(()=>
				{
					StartCoroutine(DelayCallback(0.3f, () =>
					{
						HandleShareEgg(shareEgg);
						BlockLayer.Remove();
					}));
				});
				break;
			case 4:
				BlockLayer.Show("BlockLayer2");
				shareEgg.toucher.baseScale = Vector3.one * 3;
				shareEgg.toucher.Anim();
				AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_4", 1.0f, 0);
				// A relative jump to Vector3.zero makes one hop of height 20 that lands back where
				// it started.
				shareEgg.transform.DOLocalJump(Vector3.zero, 20, 1, 0.6f).SetDelay(0.3f).SetRelative().OnComplete(()=>{
					StartCoroutine(DelayCallback(0.2f, () =>
					{
						HandleShareEgg(shareEgg);
						BlockLayer.Remove();
					}));
				});
				break;
		}
	}
	/// <summary>
	/// Returns the finished egg to its slot at the slot's origin and restores its child scale. It
	/// then clears currentShareEgg so the next tap shows a new egg.
	/// </summary>
	private void HandleShareEgg(ShareEgg shareEgg)
	{
		shareEgg.transform.SetParent(shareEgg.originParent);
		mask.gameObject.SetActive(false);
		shareEgg.transform.localPosition = Vector3.zero;
		shareEgg.toucher.baseScale = Vector3.one * 1.5f;
		shareEgg.transform.GetChild(0).localScale = shareEgg.originChildScale;
		shareEgg.toucher.Anim();
		BlockLayer.Remove();

		currentShareEgg = null;

		if (currentShareEggList.Count == 0)
		{
			var popup = ConfirmPopUpController.CreateAlert();
			// The callback receives true to slide out and reset all eggs for a new round, or false
			// to load MapPage.
			popup.Show("Pop new eggs?", (restart) =>
			{
				if (restart)
				{
					StartCoroutine(HideAndResetAllEggs());
				}
				else
				{
					Loading.Create("MapPage");
				}
			});
		}
	}

	/// <summary>
	/// With a null callback this only waits.
	/// </summary>
	IEnumerator DelayCallback(float delay = 0, UnityAction callback = null)
	{
		yield return new WaitForSeconds(delay);
		if (callback != null)
		{
			callback();
		}
	}

	IEnumerator ShowAllEggs()
	{
		BlockLayer.Show("BlockLayer2");

		// Eggs start 0.1 s apart and each slide takes 3 s. With n eggs, the blocker is removed at
		// n·0.1 + 3.24 s, which is 0.34 s after the last slide ends.
		foreach (var egg in currentShareEggList)
		{
			ShowTransform(egg.transform, () =>
			{
				egg.Standby();
				egg.GetComponent<RectTransform>().DOShakeAnchorPos(1f, 1f, 15, 10, false, true);
			}, 3f);
			// Eggs above world y 0 roll left and the rest roll right, matching the direction
			// ShowTransform slides them.
			if (egg.transform.position.y > 0)
			{
				egg.RollToLeft();
			}
			else
			{
				egg.RollToRight();
			}
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(3.24f);
		BlockLayer.Remove();
	}

	IEnumerator HideAndResetAllEggs()
	{
		// The first restart hides the snapshot that includes the diy clone, and later restarts
		// hide shareEggList.
		if (firstShareEggList != null)
		{
			foreach (var egg in firstShareEggList)
			{
				HideTransform(egg.transform, () =>
				{
					egg.Standby();
				}, 1f);
				yield return new WaitForSeconds(0.1f);
			}
			firstShareEggList = null;
		}
		else
		{
			foreach (var egg in shareEggList)
			{
				HideTransform(egg.transform, () =>
				{
					egg.Standby();
				}, 1f);
				yield return new WaitForSeconds(0.1f);
			}
		}

		// Gives the last 1 s hide tween time to finish before StartGame resets positions.
		yield return new WaitForSeconds(1f);
		StartGame();
	}


	private void SetupTransform(Transform t)
	{
		// Offset of 7.68 world units: +7.68 in x for eggs at y ≥ 0 and −7.68 for eggs below 0.
		var dis = 8f * 0.96f;
		if (t.position.y < 0)
		{
			dis = -dis;
		}
		t.position += new Vector3(dis, 0, 0);
	}
	private void ShowTransform(Transform t, System.Action callback = null, float time = 0.7f)
	{
		t.gameObject.SetActive(true);
		// The sign is the reverse of SetupTransform for eggs above or below y 0. An egg at y 1 is
		// pushed +7.68 and slides −7.68 back to its slot.
		var dis = 8f * 0.96f;
		if (t.position.y > 0)
		{
			dis = -dis;
		}
		t.DOMoveX(dis, time).SetRelative().SetEase(Ease.Linear).OnComplete(() =>
		{
			if (callback != null)
				callback();
		});
	}
	private void HideTransform(Transform t, System.Action callback = null, float time = 0.7f)
	{
		var dis = 8f * 0.96f;
		// Uses the same direction rule as ShowTransform, so hiding carries an egg a further 7.68
		// units past its slot.
		if (t.position.y > 0)
		{
			dis = -dis;
		}
		t.DOMoveX(dis, time).SetRelative().SetEase(Ease.Linear).OnComplete(() =>
		{
			if (callback != null)
				callback();
		});
	}
}
