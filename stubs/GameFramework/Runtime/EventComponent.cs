// Stand-in for UnityGameFramework's EventComponent: events by id, queued from any thread and dispatched on the main thread.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    public sealed class EventComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> m_Handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly Queue<KeyValuePair<object, GameEventArgs>> m_Events = new Queue<KeyValuePair<object, GameEventArgs>>();

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            List<EventHandler<GameEventArgs>> handlers;
            if (!m_Handlers.TryGetValue(id, out handlers))
            {
                handlers = new List<EventHandler<GameEventArgs>>();
                m_Handlers.Add(id, handlers);
            }

            if (handlers.Contains(handler))
            {
                Log.Error("Event '" + id + "' does not allow a duplicate handler.");
                return;
            }

            handlers.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            List<EventHandler<GameEventArgs>> handlers;
            if (handler == null || !m_Handlers.TryGetValue(id, out handlers) || !handlers.Remove(handler))
            {
                Log.Warning("Event '" + id + "' has no such handler to unsubscribe.");
            }
        }

        /// <summary>
        /// Queues the event; it is dispatched in this component's next Update. Safe from any thread.
        /// </summary>
        public void Fire(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            lock (m_Events)
            {
                m_Events.Enqueue(new KeyValuePair<object, GameEventArgs>(sender, e));
            }
        }

        /// <summary>
        /// Dispatches the event at once (main thread only).
        /// </summary>
        public void FireNow(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            HandleEvent(sender, e);
        }

        private void Update()
        {
            // Events fired by handlers on this thread join the same pass; other threads wait for the lock.
            lock (m_Events)
            {
                while (m_Events.Count > 0)
                {
                    KeyValuePair<object, GameEventArgs> queued = m_Events.Dequeue();
                    HandleEvent(queued.Key, queued.Value);
                }
            }
        }

        private void HandleEvent(object sender, GameEventArgs e)
        {
            List<EventHandler<GameEventArgs>> handlers;
            if (m_Handlers.TryGetValue(e.Id, out handlers))
            {
                // A snapshot, so handlers may unsubscribe; one removed meanwhile is skipped.
                foreach (EventHandler<GameEventArgs> handler in handlers.ToArray())
                {
                    if (handlers.Contains(handler))
                    {
                        handler(sender, e);
                    }
                }
            }

            ReferencePool.Release(e);
        }
    }
}
