/*
 * Runs a scene change behind a loading screen. Create instantiates the Loading prefab from
 * Resources and keeps it through the load. It waits delay seconds, then raises OnLoadStart and
 * loads the scene. While one exists, later calls return it and start nothing. Start fades the
 * screen's images in from transparent unless it is the launch loading, and current is cleared when
 * that object is destroyed.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    public static Loading current;

    public bool isLaunchLoading;
    public float nextDelay = 0.5f;

    public event Action<Loading> OnLoadStart;

    public static Loading Create(string sceneName, float delay = 0)
    {
        if (current != null)
        {
            // This call's scene name and delay are not used.
            return current;
        }
        GameObject go = Instantiate(Resources.Load<GameObject>("Loading"));
        // Survives the scene load so it can still cover the new scene.
        DontDestroyOnLoad(go);
        current = go.GetComponent<Loading>();
        current.StartCoroutine(current.Load(sceneName, delay));
        return current;
    }

    void Start()
    {
        // the launch page already looks like the loading screen: no fade in
        if (isLaunchLoading)
        {
            return;
        }
        foreach (Image image in GetComponentsInChildren<Image>())
        {
            // Each image fades back to its own alpha, so one at 0.8 ends at 0.8, not 1.
            float alpha = image.color.a;
            Color color = image.color;
            color.a = 0;
            image.color = color;
            image.DOFade(alpha, 0.3f);
        }
    }

    IEnumerator Load(string sceneName, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The coroutine has yielded at least once by now, so handlers added right after Create
        // returns are in time.
        if (OnLoadStart != null)
        {
            OnLoadStart(this);
        }
        SceneManager.LoadScene(sceneName);
    }

    void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
