/*
 * Keeps a list of callbacks per EventID and calls each with the sender and param when that event
 * is posted. The extension methods let any MonoBehaviour register, remove and post through the one
 * instance, which is made on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls every listener of an EventID with the poster and the param. It lives in the scene, so a new
/// scene starts with no listeners.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
    static EventDispatcher instance;
    readonly Dictionary<EventID, List<Action<object, object>>> listeners = new Dictionary<EventID, List<Action<object, object>>>();

    public static EventDispatcher Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("EventDispatcher").AddComponent<EventDispatcher>();
            return instance;
        }
    }

    public void RegisterListener(EventID eventID, Action<object, object> callback)
    {
        if (!listeners.ContainsKey(eventID))
            listeners[eventID] = new List<Action<object, object>>();
        listeners[eventID].Add(callback);
    }

    public void RemoveListener(EventID eventID, Action<object, object> callback)
    {
        if (listeners.ContainsKey(eventID))
            listeners[eventID].Remove(callback);
    }

    public void PostEvent(EventID eventID, object sender, object param)
    {
        if (!listeners.ContainsKey(eventID))
            return;
        // Iterates a copy, so a callback may add or remove listeners while the event is being
        // dispatched.
        foreach (var callback in listeners[eventID].ToArray())
            callback(sender, param);
    }
}

public static class EventDispatcherExtension
{
    /// <summary>
    /// The listener is not stored. RemoveListener finds a callback by delegate equality, so it
    /// needs the same delegate that was registered, not a new lambda.
    /// </summary>
    public static void RegisterListener(this MonoBehaviour listener, EventID eventID, Action<object, object> callback)
    {
        EventDispatcher.Instance.RegisterListener(eventID, callback);
    }

    public static void RemoveListener(this MonoBehaviour listener, EventID eventID, Action<object, object> callback)
    {
        EventDispatcher.Instance.RemoveListener(eventID, callback);
    }

    public static void PostEvent(this MonoBehaviour sender, EventID eventID, object param = null)
    {
        EventDispatcher.Instance.PostEvent(eventID, sender, param);
    }
}
