// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events), which is not served.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /* One event instance per type. The events it creates call UIThread subscribers through the
     * dispatcher (or synchronization context) of the thread that created the aggregator. */
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly Dispatcher _dispatcher;
        private readonly SynchronizationContext _synchronizationContext;

        public EventAggregator()
        {
            _dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            _synchronizationContext = SynchronizationContext.Current;
        }

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    existing.SetUIThread(_dispatcher, _synchronizationContext);
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }
}
