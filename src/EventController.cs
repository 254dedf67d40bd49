using UnityEngine;
using System;
using Common;

/// <summary>
/// An object's own event bus: its components listen here for what happens to this object (animation events,
/// pool use, damage...), and others raise events on it directly.
/// </summary>
public class EventController : MonoBehaviour
{
    private readonly EventListeners _listeners = new EventListeners();

    public void AddListener<T>(Action<T> handler) where T : GameEvent
    {
        this._listeners.Add(handler);
    }

    public void RemoveListener<T>(Action<T> handler) where T : GameEvent
    {
        this._listeners.Remove(handler);
    }

    public T GetEvent<T>() where T : GameEvent, new()
    {
        return this._listeners.GetEvent<T>();
    }

    public void Raise(GameEvent e)
    {
        this._listeners.Deliver(e);
    }

    /// <summary>
    /// The animator's animation events arrive here, raised as EvntInternalAnimationEvent
    /// </summary>
    public void OnAnimationEvent(string event_name)
    {
        EvntInternalAnimationEvent e = this.GetEvent<EvntInternalAnimationEvent>();
        e.EventName = event_name;
        this.Raise(e);
    }
}
