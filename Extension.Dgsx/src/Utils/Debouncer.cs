/*
 * Runs only the last of the actions scheduled within the interval: each new one restarts the wait
 * (used so that dragging a colour slider sends one colour, not one per step).
 */
using System;
using System.Threading;

namespace Extension.Dgsx.Utils
{
    internal sealed class Debouncer : IDisposable
    {
        private readonly TimeSpan _interval;
        private readonly object _lock = new object();
        private Timer _timer;
        private Action _action;

        public Debouncer(TimeSpan interval)
        {
            _interval = interval;
        }

        public void ScheduleAction(Action action)
        {
            lock (_lock)
            {
                _action = action;
                if (_timer == null)
                {
                    _timer = new Timer(_ => Run(), null, _interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    _timer.Change(_interval, Timeout.InfiniteTimeSpan);
                }
            }
        }

        private void Run()
        {
            Action action;
            lock (_lock)
            {
                action = _action;
                _action = null;
            }

            action?.Invoke();
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
                _action = null;
            }
        }
    }
}
