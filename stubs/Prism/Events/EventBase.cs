// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events), which is not served.
using System;
using System.Threading;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /* Base of every event: knows the UI thread and calls a subscriber on the thread it asked for. */
    public abstract class EventBase
    {
        private Dispatcher _dispatcher;
        private SynchronizationContext _synchronizationContext;

        protected EventBase()
        {
            SetUIThread(Dispatcher.FromThread(Thread.CurrentThread), SynchronizationContext.Current);
        }

        internal void SetUIThread(Dispatcher dispatcher, SynchronizationContext synchronizationContext)
        {
            _dispatcher = dispatcher;
            _synchronizationContext = synchronizationContext;
        }

        protected void Invoke(ThreadOption threadOption, Action action)
        {
            switch (threadOption)
            {
                case ThreadOption.BackgroundThread:
                    ThreadPool.QueueUserWorkItem(_ => action());
                    break;
                case ThreadOption.UIThread:
                    if (_dispatcher != null && !_dispatcher.HasShutdownStarted)
                    {
                        // On the UI thread itself the action runs at once, before Publish returns,
                        // while Prism queues UIThread calls to the dispatcher even then.
                        if (_dispatcher.CheckAccess())
                            action();
                        else
                            _dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
                    }
                    else if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
                    {
                        _synchronizationContext.Post(_ => action(), null);
                    }
                    else
                    {
                        action();
                    }
                    break;
                default:
                    action();
                    break;
            }
        }
    }
}
