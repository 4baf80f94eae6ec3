/*
 * Abstract base for a game view that holds the tools by key and the click-check tools, and can
 * preload sprites. StartPreLoad runs BasePageManager.PreLoad over preLoadTextures into
 * loadedSprite on this component's coroutine, then sets isPreloaded and raises OnPreloaded.
 * Subclasses decide what happens when all tools are done, and OnGameDone by default marks the
 * level complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class BaseGameViewController : MonoBehaviour {

    public Dictionary<string, BaseTool> allToolsDic = new Dictionary<string, BaseTool>();
    public List<UIToolCompleteCheck> checkTools = new List<UIToolCompleteCheck>();

    [Header("预加载")]
    public BasePageManager.Asset[] preLoadTextures = new BasePageManager.Asset[0];
    /// <summary>
    /// Keyed by each asset's path and filled by PreLoad's callbacks.
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

    public event Action OnPreloaded;

    public bool isPreloaded { get; private set; }

    public void StartPreLoad() {
        StartCoroutine(PreLoad());
    }

    IEnumerator PreLoad() {
        yield return BasePageManager.PreLoad(preLoadTextures, loadedSprite);
        isPreloaded = true;
        if (OnPreloaded != null) OnPreloaded();
    }

    // also receivers of the "On" + messageKey + "Done" message of BaseDecoratePopupController
    protected abstract void OnAllToolsDone();

    protected virtual void OnGameDone() {
        GamePageManager.gamePageInstance.SetLevelComplete();
    }
}
