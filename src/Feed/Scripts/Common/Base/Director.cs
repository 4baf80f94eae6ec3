/*
 * Base class for level directors that turns the global pause and resume Messenger events into
 * counted calls to the abstract OnDirectorPause and OnDirectorResume, listening only while
 * enabled.
 */
using UnityEngine;

public abstract class Director : MonoBehaviour // 关卡管理基类
{ 
	public static string EVENT_PAUSE = "DIRECTOR_ON_PAUSE_EVENT";
	public static string EVENT_RESUME = "DIRECTOR_ON_RESUME_EVENT";
    int _pauseCount = 0;

	protected virtual void OnEnable() {
        Messenger.AddListener(EVENT_PAUSE, _OnPause);
        Messenger.AddListener(EVENT_RESUME, _OnResume);
    }

	protected virtual void OnDisable() {
        Messenger.RemoveListener(EVENT_PAUSE, _OnPause);
        Messenger.RemoveListener(EVENT_RESUME, _OnResume);
    }

	private void _OnPause() {
        // Only the first of nested pauses reaches OnDirectorPause: two pauses then one resume
        // leave the count at 1, and the second resume brings it to 0 and resumes.
        if (_pauseCount++ == 0) { 
            OnPause();
        }
    }

    private void _OnResume() {
        --_pauseCount;
        if ( _pauseCount == 0) { 
            OnResume(); 
       }
    }

    void OnPause() { 
        OnDirectorPause();
    } 

    void OnResume() { 
        OnDirectorResume();
    }

    void Update() { /* dummy function not to remove inspector expand */}

    public abstract void OnDirectorPause();

    public abstract void OnDirectorResume();
}
