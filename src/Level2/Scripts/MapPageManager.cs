/*
 * Page manager for the map screen. Its Awake publishes this instance through a static field, and
 * Init passes initialisation to the view and UI controllers. After the loading overlay goes, it
 * starts both controllers' intro coroutines. It shows the rate popup when a level was completed
 * and rating isn't marked used.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// UnityEvent subclass that carries a Transform, giving it a concrete serialisable type.
/// </summary>
public class SpellingToyEvent : UnityEvent<Transform>
{

}

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapPageViewController viewController;
    public MapUIController uiController;
    protected override void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnLoadingRemoved()
    {
        // The coroutines run on the controllers' own MonoBehaviours, so they stop if those objects
        // are disabled.
        viewController.StartCoroutine(viewController.ShowAnim());
        uiController.StartCoroutine(uiController.ShowUI());
        int lvComplete = UnlockManager.instance.GetLvCompleteCount();
        if (lvComplete > 0 && !UnlockManager.instance.GetRateused())
        {
            // The completed count is reset before the popup, so it only returns after further
            // completions.
            UnlockManager.instance.ResetLvCompleteCount();
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }
    }
}
