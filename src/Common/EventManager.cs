using UnityEngine;
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The game-wide event bus: listeners per event type, one reusable event instance per type, queued events
    /// delivered on the manager's next frame and triggered ones at once.
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        public static EventManager Instance
        {
            get
            {
                if (EventManager._instance == null)
                    EventManager._instance = FindObjectOfType<EventManager>();
                return EventManager._instance;
            }
        }

        private static EventManager _instance;
        private readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();
        private readonly Dictionary<Type, GameEvent> _events = new Dictionary<Type, GameEvent>();
        private readonly Queue<GameEvent> _queue = new Queue<GameEvent>();

        public void AddListener<T>(Action<T> handler) where T : GameEvent
        {
            Delegate d;
            this._listeners.TryGetValue(typeof(T), out d);
            this._listeners[typeof(T)] = Delegate.Combine(Delegate.Remove(d, handler), handler);
        }

        public void RemoveListener<T>(Action<T> handler) where T : GameEvent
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

        public void QueueEvent(GameEvent e)
        {
            this._queue.Enqueue(e);
        }

        public void TriggerEvent(GameEvent e)
        {
            Delegate d;
            if (this._listeners.TryGetValue(e.GetType(), out d) && d != null)
                d.DynamicInvoke(e);
        }

        void Update()
        {
            for (int count = this._queue.Count; count > 0; count--)
                this.TriggerEvent(this._queue.Dequeue());
        }

        void OnDestroy()
        {
            if (EventManager._instance == this)
                EventManager._instance = null;
        }
    }
}
