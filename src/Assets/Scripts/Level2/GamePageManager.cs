/*
 * Base for a level's page manager. Awake publishes the instance in a static field and reads the
 * level index. The Start coroutine then subscribes to the unlock events, calls the subclass's Init
 * and waits for PreLoad. After that it calls PreLoadComplete, which removes the Loading screen
 * after its nextDelay and then calls OnLoadingRemoved. OnDestroy unsubscribes and clears the
 * static field only if it still points here. Subclasses hook in through the virtual methods in
 * that order.
 */
using System.Collections;
using UnityEngine;

public abstract class GamePageManager : BasePageManager
{
    /// <summary>
    /// The most recent Awake wins.
    /// </summary>
    public static GamePageManager gamePageInstance;

    [Header("场景")]
    public BaseGameUIController baseGameUIController;
    public BaseGameViewController baseGameViewController;
    public ParticleSystem quanpingsmallParticle;

    [HideInInspector]
    public int currentLevelIndex;

    static readonly string[] praiseVoices = { "Vo/suprise", "Vo/itisamazing", "Vo/adorabel", "Vo/awsome", "Vo/great" };

    protected virtual void Awake()
    {
        gamePageInstance = this;
        // GetLevelIndex is called from Awake, so an override cannot rely on anything the subclass
        // sets up later.
        currentLevelIndex = GetLevelIndex();
    }

    IEnumerator Start()
    {
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);

        Init();
        // Init runs first; PreLoadComplete waits until the PreLoad coroutine has finished.
        yield return PreLoad(preLoadTextures, loadedSprite);
        PreLoadComplete();
    }

    protected abstract void Init();

    protected virtual int GetLevelIndex()
    {
        return 0;
    }

    protected virtual void PreLoadComplete()
    {
        // An override that skips this call leaves the Loading screen in place.
        StartCoroutine(RemoveLoading());
    }

    IEnumerator RemoveLoading()
    {
        Loading loading = Loading.current;
        // With no Loading screen, OnLoadingRemoved still runs at once.
        if (loading != null)
        {
            yield return new WaitForSeconds(loading.nextDelay);
            Destroy(loading.gameObject);
        }
        OnLoadingRemoved();
    }

    protected virtual void OnLoadingRemoved()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    protected virtual void OnDestroy()
    {
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
        // A newer page manager's registration survives when an older one is destroyed later.
        if (gamePageInstance == this)
        {
            gamePageInstance = null;
        }
    }

    public virtual void SetLevelComplete()
    {
        Loading.Create("MapPage");
    }

    public void PlayRandomSound()
    {
        // The integer Random.Range excludes its maximum, so the index runs from 0 to 4 and any of
        // the five voices can play.
        AudioManager.Instance.PlaySoundEffect(praiseVoices[Random.Range(0, praiseVoices.Length)]);
    }

    public void PlayQuanpingsmallParticleAt(Vector3 position, bool isScreenPosition)
    {
        if (isScreenPosition)
        {
            position = Camera.main.ScreenToWorldPoint(position);
        }
        // The particle keeps its own depth; only x and y move, whether the position came from
        // screen or world space.
        position.z = quanpingsmallParticle.transform.position.z;
        quanpingsmallParticle.transform.position = position;
        quanpingsmallParticle.Play();
    }
}
