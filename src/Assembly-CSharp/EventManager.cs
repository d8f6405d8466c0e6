/*
 * String-keyed event hub: MonoBase components register for a code, and OnSendEvent calls Execute
 * on each of them in registration order, synchronously. Init must run before any registration or
 * send because it sets Instance and creates the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 事件中心 按注册顺序同步分发
/// </summary>
public class EventManager : MonoBehaviour
{
    public static EventManager Instance;

    private Dictionary<string, List<MonoBase>> eventListeners;

    public void Init()
    {
        Instance = this;
        eventListeners = new Dictionary<string, List<MonoBase>>();
    }

    public void AddListener(string eventCode, MonoBase listener)
    {
        if (!eventListeners.TryGetValue(eventCode, out var listeners))
        {
            listeners = new List<MonoBase>();
            eventListeners.Add(eventCode, listeners);
        }

        // Duplicate registrations are ignored, so a listener receives each event once.
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveListener(MonoBase listener)
    {
        foreach (var listeners in eventListeners.Values)
        {
            // The listener is dropped from every code's list; MonoBase.OnDestroy relies on this.
            listeners.Remove(listener);
        }
    }

    public void OnSendEvent(string eventCode, object args = null)
    {
        if (!eventListeners.TryGetValue(eventCode, out var listeners))
        {
            return;
        }

        //处理事件时可能会发送或注册新的事件 所以遍历副本
        foreach (var listener in listeners.ToArray())
        {
            // Unity's null check skips listeners destroyed after the copy was taken.
            if (listener != null)
            {
                listener.Execute(eventCode, args);
            }
        }
    }

    public void ClearEvents()
    {
        eventListeners.Clear();
    }
}
