/*
 * Wraps a child UITouchScale so touches only raise OnTouchDown while the tool is switched on
 * through SetTouchEnable. It starts disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TouchTool : MonoBehaviour
{
    private UITouchScale _touchScale;

    public UnityEvent OnTouchDown;

    private void Start()
    {
        _touchScale = GetComponentInChildren<UITouchScale>();
        _touchScale.onTouchDown.AddListener(TouchDown);
        // Turning off raycastTarget stops the image from receiving touches at all. Disabling the
        // script alone may not block them.
        _touchScale.GetComponent<Image>().raycastTarget = false;
        _touchScale.enabled = false;
    }

    private void TouchDown()
    {
        // Drops any touch that arrives while the scale component is disabled.
        if (!_touchScale.enabled)
        {
            return;
        }
        OnTouchDown.Invoke();
    }

    public void SetTouchEnable(bool enable)
    {
        _touchScale.enabled = enable;
        _touchScale.GetComponent<Image>().raycastTarget = enable;
    }
}
