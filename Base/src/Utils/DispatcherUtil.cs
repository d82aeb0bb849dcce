/*
 * Runs work on the application's UI thread: Invoke waits for it (and runs it at once when already
 * on that thread), BeginInvoke queues it. Without a WPF application the dispatcher of the calling
 * thread is used.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace lanleLor.Utils
{
    public static class DispatcherUtil
    {
        public static void Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.Invoke(action, priority);
        }

        public static DispatcherOperation BeginInvoke(Action action, DispatcherPriority priority)
        {
            return GetDispatcher().BeginInvoke(action, priority);
        }

        private static Dispatcher GetDispatcher()
        {
            return Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }
    }
}
