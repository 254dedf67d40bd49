using UnityEngine;
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The game-wide event bus: listeners per event type, one reusable event instance per type (a new one while that
    /// one waits in the queue), queued events delivered on the manager's next frame and triggered ones at once.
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
        private readonly EventListeners _listeners = new EventListeners();
        private readonly Queue<GameEvent> _queue = new Queue<GameEvent>();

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
            T e = this._listeners.GetEvent<T>();
            return this._queue.Contains(e) ? new T() : e;
        }

        public void QueueEvent(GameEvent e)
        {
            this._queue.Enqueue(e);
        }

        public void TriggerEvent(GameEvent e)
        {
            this._listeners.Deliver(e);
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
