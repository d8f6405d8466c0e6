/*
 * Each of the four pointer handlers passes its own stored action to Trigger, so all events share
 * one gate made of the Behaviour enabled flag and isInteractable. Turning enabled off, as
 * SaveLoadPack_System does for slots it marks not interactable, silences the object while its
 * callbacks stay set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 把指针事件转给代码设置的回调 每个Set会替换之前的回调(null为清除)
/// 组件关闭或不可交互时不响应
/// </summary>
public class EventTriggerScriptable : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    private Action clickAction;
    private Action enterAction;
    private Action exitAction;
    private Action pointerDownAction;
    /// <summary>
    /// Starts true, so callbacks fire until SetInteractable(false); it is a separate switch from
    /// enabled, and either one being false blocks Trigger.
    /// </summary>
    private bool isInteractable = true;

    public void SetClickAction(Action action)
    {
        clickAction = action;
    }

    public void SetEnterAction(Action action)
    {
        enterAction = action;
    }

    public void SetExitAction(Action action)
    {
        exitAction = action;
    }

    public void SetPointerDownAction(Action action)
    {
        pointerDownAction = action;
    }

    public void SetInteractable(bool interactable)
    {
        isInteractable = interactable;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Trigger(clickAction);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Trigger(enterAction);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Trigger(exitAction);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Trigger(pointerDownAction);
    }

    private void Trigger(Action action)
    {
        // An action never set, or cleared with null, makes the event do nothing.
        if (enabled && isInteractable)
        {
            action?.Invoke();
        }
    }
}
