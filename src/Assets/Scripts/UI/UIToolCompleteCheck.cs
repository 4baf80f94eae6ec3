/*
 * Raises OnClickToolClick on a tap of a tool marked clickTool. It ignores releases that end a drag
 * and taps on a locked BaseTool on the same object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIToolCompleteCheck : MonoBehaviour, IPointerClickHandler {

    public bool clickTool;
    public UnityEvent OnClickToolClick = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData) {
        // dragging is set once the pointer moved far enough to start a drag, so letting go of a
        // drag does not count as a click.
        if (!clickTool || eventData.dragging) return;
        BaseTool tool = GetComponent<BaseTool>();
        //a locked tool opens its unlock popup instead
        if (tool != null && tool.lockType != BaseTool.LockType.None && !UnlockManager.instance.GetToolUnlockStatus(tool)) return;
        OnClickToolClick.Invoke();
    }
}
