/*
 * Keeps one combined delegate of handlers and one reusable event instance per event type. GetEvent
 * hands out that instance, so every raise of a type refills the same object.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Listeners per event type and one reusable event instance per type: the table behind the game-wide
    /// EventManager and each object's EventController.
    /// </summary>
    public class EventListeners
    {
        private readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();
        private readonly Dictionary<Type, GameEvent> _events = new Dictionary<Type, GameEvent>();

        public void Add<T>(Action<T> handler) where T : GameEvent
        {
            Delegate d;
            this._listeners.TryGetValue(typeof(T), out d);
            // Removing before combining keeps a handler from being registered twice, so adding it
            // again still gives one call per delivery.
            this._listeners[typeof(T)] = Delegate.Combine(Delegate.Remove(d, handler), handler);
        }

        public void Remove<T>(Action<T> handler) where T : GameEvent
        {
            Delegate d;
            if (this._listeners.TryGetValue(typeof(T), out d))
                this._listeners[typeof(T)] = Delegate.Remove(d, handler);
        }

        public T GetEvent<T>() where T : GameEvent, new()
        {
            GameEvent e;
            if (this._events.TryGetValue(typeof(T), out e) == false)
                this._events.Add(typeof(T), e = new T());
            return (T)e;
        }

        public void Deliver(GameEvent e)
        {
            Delegate d;
            // Lookup uses the event's exact runtime type, so handlers registered for a base type
            // are not called.
            if (this._listeners.TryGetValue(e.GetType(), out d) && d != null)
                d.DynamicInvoke(e);
        }
    }
}
