/*
 * Base class for show and disappear effects: subclasses override show and disAppear and report
 * completion through showEnd and disAppearEnd, which raise OnShowEnd and OnDisAppearEnd. Each
 * enabled instance listens for the broadcast that DisAppearUI sends and runs its own disappear
 * after disappearDelay.
 */
using UnityEngine;
using System.Collections;
using System;

public class Effect : MonoBehaviour {

	public const string EVENT_UI_DISAPPEAR_EFFECT = "event_ui_disappear_effect";

	public Transform effectTarget;
	public float delay = 0.0f;
	public float disappearDelay = 0.0f;
	public bool autoShow = true;
	public bool showDisAppearEffect = true;

	public event Action OnShowEnd;
	public event Action OnDisAppearEnd;
	
	protected virtual void OnEnable() {
		Messenger.AddListener(EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
	}
	
	protected virtual void OnDisable() {
		Messenger.RemoveListener(EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
	}

	public static void DisAppearUI() {
		Messenger.DispatchEvent(EVENT_UI_DISAPPEAR_EFFECT);
    }

	void OnDisAppear() {
        // Instances with showDisAppearEffect off ignore the broadcast.
        if (!showDisAppearEffect) { 
            return;
        }
		delayDisAppear (disappearDelay);
	}

	// Use this for initialization
	protected virtual void Start() {
	}

	/// <summary>
	/// Display attendant effects on this Object,animation and audio and others.
	/// </summary>
	public virtual void show() {
	}
	
	public void delayShow(float time) {
		// Delays up to 0.01 s call show at once; longer ones go through a coroutine, and only if
		// the component is active and enabled, otherwise no show happens.
		if (time>0.01) {
            if (isActiveAndEnabled)
            {
                StartCoroutine(doDelayShow(time));
            }
        }
		else {
			show();
		}
	}

	IEnumerator doDelayShow(float time) {
		yield return new WaitForSeconds(time);
        show();
    }

	/// <summary>
	/// Make sense Object disappear
	/// end by the showEnd control  call disAppearEnd.
	/// </summary>
	public virtual void disAppear() {
	}

	public void delayDisAppear(float time) {
		// Same 0.01 s threshold, but the coroutine is started without the active check.
		if (time>0.01) {
			StartCoroutine(doDelayDisAppear(time));
		}
		else {
			disAppear();
		}
	}
	
	IEnumerator doDelayDisAppear(float time) {
		yield return new WaitForSeconds(time);
		disAppear();
	}

	protected void showEnd() {
		OnShowEnd?.Invoke();
	}

	protected void disAppearEnd() {
		OnDisAppearEnd?.Invoke();
	}
}
