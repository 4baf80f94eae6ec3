/*
 * Runs the egg-popping level: every ToyEgg under this grid pops in at a random staggered time,
 * then one egg at a time moves to the stage, is cracked by repeated taps and is sent back with a
 * random completion animation. currentToyEggList is the pool of eggs not yet shown this round, and
 * currentToyEgg is the one on the stage. ShowEgg takes an egg out of the pool. Tapping a different
 * unfinished egg swaps it in and returns the old one to the pool. When the pool is empty, a popup
 * offers a new round through ResetEgg or loads the map page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Level1;
using System.Collections;
using UnityEngine.Events;
using System;

public class ToyEggController : MonoBehaviour
{
    public Transform stage;

    private GridLayoutGroup gridLayoutGroup;
    private RectTransform canvas;
    private List<ToyEgg> toyEggList;
    /// <summary>
    /// This is the pool of eggs still to be shown this round. It is refilled by ResetEgg, drawn
    /// from by ShowEgg, and added back to when an unfinished egg is swapped out.
    /// </summary>
    private List<ToyEgg> currentToyEggList;

    /// <summary>
    /// This is the egg on the stage, or null before the first one is shown in a round.
    /// </summary>
    private ToyEgg currentToyEgg;
    private int clickCount;
    private bool isFirstReset = true;
    /// <summary>
    /// Counts down the eggs shown. At zero a share notice is raised and the count starts again at
    /// 5.
    /// </summary>
    private int showShare = 5;

    void Awake()
    {
        gridLayoutGroup = GetComponent<GridLayoutGroup>();
        canvas = GameObject.FindGameObjectWithTag("Canvas").transform.GetComponent<RectTransform>();

        toyEggList = new List<ToyEgg>(GetComponentsInChildren<ToyEgg>());
    }

    IEnumerator Start()
    {
        foreach (var item in toyEggList)
        {
            item.transform.localScale = Vector3.zero;
            item.onClick.AddListener(OnEggClick);
        }

        // The grid is sized only after this wait of one fixed-update step from the start of Start.
        yield return new WaitForFixedUpdate();

        UpdateCellSize();
    }

    private void UpdateCellSize()
    {
        // Top padding gains half of the canvas height beyond 1136, using integer division. A
        // 1336-high canvas adds (1336 - 1136) / 2 = 100, and a shorter canvas adds a negative
        // amount. Cells take the full canvas width.
        gridLayoutGroup.padding = new RectOffset(0, 0, gridLayoutGroup.padding.top + ((int)canvas.sizeDelta.y - 1136) / 2, 0);
        gridLayoutGroup.cellSize = new Vector2(canvas.sizeDelta.x, gridLayoutGroup.cellSize.y);
    }

    public void StartGame()
    {
        ResetEgg();
    }

    private void ResetEgg()
    {
        // requirement: show ad when reset egg
        if (!PluginManager.Instance.IsAdRemovedByIAP)
            AdsManager.Instance.ShowInterstitialWithLoading();

        isFirstReset = false;
        showShare = 5;

        foreach (var item in toyEggList)
        {
            item.ResetData();
            item.transform.localScale = Vector3.zero;
        }

        // Eggs are drawn from a copy at random without replacement, which gives a random pop-in
        // order. The i-th drawn egg waits i * 0.05 s, so four eggs start at 0, 0.05, 0.1 and 0.15
        // s.
        List<ToyEgg> tempList = new List<ToyEgg>(toyEggList);
        
        int count = tempList.Count;

        for (int i = 0; i < count; i++)
        {
            int index = UnityEngine.Random.Range(0, tempList.Count);
            ToyEgg toyEgg = tempList[index];

            tempList.RemoveAt(index);
            // Each egg stays untouchable until its own pop-in ends.
            toyEgg.toucher.enabled = false;

            if (i != count - 1)
            {
                toyEgg.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(i * 0.05f).OnComplete(() =>
                {
                    toyEgg.toucher.enabled = true;
                });
            }
            else
            {
                // The last egg drawn has the longest delay, so its completion marks the end of the
                // pop-in and brings the first egg to the stage.
                toyEgg.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(i * 0.05f).OnComplete(() =>
                {
                    toyEgg.toucher.enabled = true;

                    // an egg tapped while the others popped in is already shown
                    if (currentToyEgg == null)
                        ShowRandomEgg();
                });
            }
        }

        AudioManager.Instance.PlaySoundEffect("Sounds/Tap/egg1", 1f, 0.1f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tap/egg1", 1f, 0.4f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tap/egg1", 1f, 0.3f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tap/egg1", 1f, 0.7f);

        // The pool and the current egg are set after the tweens start but before any of them
        // finish. The last callback therefore sees a full pool and a null current egg, unless a
        // tap came first.
        currentToyEggList = new List<ToyEgg>(toyEggList);
        currentToyEgg = null;
    }

    private void ShowRandomEgg()
    {
        // An empty pool means every egg has been shown this round, so none is picked.
        if (currentToyEggList.Count == 0)
        {
            ConfirmPopUpController confirmAlert = ConfirmPopUpController.CreateAlert();

            confirmAlert.Show("Pop new eggs?", (restart) => 
            {
                if (restart)
                {
                    ResetEgg();
                }
                else
                {
                    Loading.Create("MapPage");
                }
            });        

            return;
        }

        int index = UnityEngine.Random.Range(0, currentToyEggList.Count);
        ToyEgg toyEgg = currentToyEggList[index];

        ShowEgg(toyEgg);
    }

    private void ShowEgg(ToyEgg toyEgg)
    {
        // requirement: notice share when eggs popped
        showShare--;

        // Because showShare starts at 5, the 5th, 10th, 15th and later eggs shown each raise
        // NoticeShare. Eggs swapped in by a tap count too.
        if (showShare == 0)
        {
            LevelPageManager.Instance.uiController.NoticeShare();
            showShare = 5;
        }

        // Any grid tween is killed without completing. The egg then moves to the stage centre at
        // six times its size and shrinks to 2.5 over 0.5 s, with touch off until the shrink ends.
        toyEgg.transform.DOKill(false);
        toyEgg.transform.SetParent(stage);
        toyEgg.transform.localPosition = Vector3.zero;
        toyEgg.transform.localScale = Vector3.one * 6f;
        toyEgg.toucher.enabled = false;

        toyEgg.transform.DOScale(Vector3.one * 2.5f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            toyEgg.toucher.enabled = true;
        });
        
        currentToyEgg = toyEgg;
        clickCount = 0;

        // Removing the egg keeps ShowRandomEgg from picking the same egg twice in one round.
        currentToyEggList.Remove(currentToyEgg);
    }

    private void OnEggClick(ToyEgg toyEgg)
    {
        // A finished egg that is back in the grid ignores taps.
        if (toyEgg.isComplete && toyEgg != currentToyEgg)
            return;

        if (toyEgg == currentToyEgg)
        {
            clickCount++;
            RandomLaugh();

            // Crack returns false only once the egg is already open, so the tap after the opening
            // tap starts the completion animation.
            if (!toyEgg.Crack())
            {
                ToyEggCompleteAnim(toyEgg);
            }
        }
        else
        {
            // While the staged egg is open, tapping another egg finishes the staged one instead of
            // swapping. The next egg then comes from ShowRandomEgg, not from the tap.
            if (currentToyEgg != null && currentToyEgg.isComplete)
            {
                ToyEggCompleteAnim(currentToyEgg);
            }
            else
            {
                if (currentToyEgg != null)
                {
                    // An unfinished egg goes back to the grid with its crack progress cleared and
                    // rejoins the pool.
                    currentToyEgg.RecoveryData();
                    currentToyEggList.Add(currentToyEgg);
                }

                ShowEgg(toyEgg);
            }
        }
    }

    private void RandomLaugh()
    {
        // Range(0, 6) gives 0 to 5, so about one tap in six plays a voice line.
        if (UnityEngine.Random.Range(0, 6) != 1)
        {
            return;
        }

        // This gives 1 to 7, one case each.
        int random = UnityEngine.Random.Range(1, 8);

        switch (random)
        {
            case 1:
                AudioManager.Instance.PlaySoundEffect("Vo/suprise");
                break;
            case 2:
                AudioManager.Instance.PlaySoundEffect("Vo/itisamazing");
                break;
            case 3:
                AudioManager.Instance.PlaySoundEffect("Vo/adorabel");
                break;
            case 4:
                AudioManager.Instance.PlaySoundEffect("Vo/awsome");
                break;
            case 5:
                AudioManager.Instance.PlaySoundEffect("Vo/great");
                break;
            case 6:
                AudioManager.Instance.PlaySoundEffect("Vo/chuckle1");
                break;
            case 7:
                AudioManager.Instance.PlaySoundEffect("Vo/chuckle2");
                break;
        }
    }

    /// <summary>
    /// Waits delay seconds, then runs callback if one is given. Callers start it with
    /// StartCoroutine on this behaviour.
    /// </summary>
    private IEnumerator DelayCallback(float delay = 0f, UnityAction callback = null)
    {
        yield return new WaitForSeconds(delay);

        if (callback != null)
        {
            callback();
        }
    }

    private void ToyEggCompleteAnim(ToyEgg toyEgg)
    {
        LevelPageManager.Instance.toyParticle.Play();

        // Range(1, 5) picks one of four effects. Each effect calls BlockLayer.Show at the start
        // and BlockLayer.Remove only after the egg is back in the grid and the next egg has been
        // requested.
        int randomResult = UnityEngine.Random.Range(1, 5);
        switch (randomResult)
        {
            case 1:
                BlockLayer.Show("BlockLayer2");

                toyEgg.toucher.baseScale = Vector3.one * 3f;
                toyEgg.toucher.Anim();

                AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_1");

                // The egg spins two full turns over 1 s relative to its current rotation, then
                // waits another 0.3 s.
                toyEgg.transform.DORotate(new Vector3(0f, 0f, 720f), 1f).SetRelative().OnComplete(() =>
                {
                    StartCoroutine(DelayCallback(0.3f, () => 
                    {
                        toyEgg.transform.SetParent(toyEgg.originParent);
                        toyEgg.transform.localPosition = Vector3.zero;

                        // In the grid a finished egg gets a touch base scale of 1.5, not the 1
                        // that RecoveryData sets.
                        toyEgg.toucher.baseScale = Vector3.one * 1.5f;
                        toyEgg.toucher.Anim();

                        ShowRandomEgg();

                        BlockLayer.Remove();
                    }));
                });
                break;
            case 2:
                BlockLayer.Show("BlockLayer2");

                toyEgg.toucher.baseScale = Vector3.one * 3f;
                toyEgg.toucher.Anim();

                AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_2");

                // There is no tween here. The egg returns after a plain 0.6 s wait.
                StartCoroutine(DelayCallback(0.6f, () =>
                {
                    toyEgg.transform.SetParent(toyEgg.originParent);
                    toyEgg.transform.localPosition = Vector3.zero;

                    toyEgg.toucher.baseScale = Vector3.one * 1.5f;
                    toyEgg.toucher.Anim();

                    ShowRandomEgg();

                    BlockLayer.Remove();
                }));
                break;
            case 3:
                BlockLayer.Show("BlockLayer2");

                toyEgg.toucher.baseScale = Vector3.one * 4f;
                toyEgg.toucher.Anim();

                AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_3");

                // SetRelative makes this add 4 to each axis of the starting scale instead of
                // scaling to 4.
                toyEgg.transform.DOScale(Vector3.one * 4f, 0.3f).SetDelay(0.1f).SetRelative().OnComplete(() =>
                {
                    StartCoroutine(DelayCallback(0.3f, () => 
                    {
                        toyEgg.transform.SetParent(toyEgg.originParent);
                        toyEgg.transform.localPosition = Vector3.zero;

                        toyEgg.toucher.baseScale = Vector3.one * 1.5f;
                        toyEgg.toucher.Anim();

                        ShowRandomEgg();

                        BlockLayer.Remove();
                    }));
                });
                break;
            case 4:
                BlockLayer.Show("BlockLayer2");

                toyEgg.toucher.baseScale = Vector3.one * 3f;
                toyEgg.toucher.Anim();
            
                AudioManager.Instance.PlaySoundEffect("Sounds/Tap/toy_sound_4");

                // This is a relative jump with a zero offset: after a 0.3 s delay, one hop of
                // height 20 that lands where it started.
                toyEgg.transform.DOLocalJump(Vector3.zero, 20f, 1, 0.6f).SetDelay(0.3f).SetRelative().OnComplete(() =>
                {
                    StartCoroutine(DelayCallback(0.2f, () => 
                    {
                        toyEgg.transform.SetParent(toyEgg.originParent);
                        toyEgg.transform.localPosition = Vector3.zero;

                        toyEgg.toucher.baseScale = Vector3.one * 1.5f;
                        toyEgg.toucher.Anim();

                        ShowRandomEgg();

                        BlockLayer.Remove();
                    }));
                });
                break;
        }
    }
}
