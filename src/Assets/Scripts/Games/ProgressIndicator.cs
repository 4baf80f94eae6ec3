/*
 * A pop-in progress bar driven by Messenger events it listens to only while enabled. A show event
 * names a task and scales the indicator up, a progress event fills the bar only when its name
 * matches that task, and a hide event scales it away. m_name and m_shown are the state these
 * handlers share. The bar fills through its x scale from 0 to 1.
 */
using DG.Tweening;
using UnityEngine;

public class ProgressIndicator : MonoBehaviour
{
    public RectTransform bar;
    private string m_name;
    private bool m_shown;

    /// <summary>
    /// OnEnable runs before Start, so a show event can arrive first. The check keeps Start from
    /// collapsing an indicator that is already being shown.
    /// </summary>
    void Start()
    {
        if (!m_shown)
        {
            transform.localScale = Vector3.zero;
        }
    }

    void OnEnable()
    {
        Messenger.AddListener<string>("event_show_progress_indicator", showProgress);
        Messenger.AddListener<string, float>("event_set_progress_indicator_progress", setProgress);
        Messenger.AddListener("event_hide_progress_indicator", hideProgress);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<string>("event_show_progress_indicator", showProgress);
        Messenger.RemoveListener<string, float>("event_set_progress_indicator_progress", setProgress);
        Messenger.RemoveListener("event_hide_progress_indicator", hideProgress);
    }

    public void showProgress(string name)
    {
        // A new name resets the bar to empty; showing the same name again keeps its progress.
        if (name != m_name)
        {
            m_name = name;
            bar.localScale = new Vector3(0, 1, 1);
        }
        if (!m_shown)
        {
            m_shown = true;
            // DOKill stops a running hide tween, so the two scale tweens don't fight.
            transform.DOKill();
            transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
    }

    public void setProgress(string name, float value)
    {
        // Values for any other name are dropped, and clamping turns 1.4 into 1 and -0.2 into 0.
        if (name == m_name)
        {
            bar.localScale = new Vector3(Mathf.Clamp01(value), 1, 1);
        }
    }

    public void hideProgress()
    {
        // The guard makes repeated hides do nothing.
        if (m_shown)
        {
            m_shown = false;
            transform.DOKill();
            transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack);
        }
    }
}
