/*
 * Blocks a caller for a time that other threads can extend. Wait queues its own time. Each Sponsor
 * call replaces the queued time and signals the event, which wakes the waiter so it starts waiting
 * the new time in full.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace lanleLor.Base
{
    public sealed class LeaseSponsorWait
    {
        private readonly object _lock = new object();
        private readonly Queue<int> _waitTimes = new Queue<int>();
        private readonly AutoResetEvent _currentAutoResetEvent = new AutoResetEvent(false);

        public void Wait(int waitTimeInMs)
        {
            ResetQueue(waitTimeInMs);

            int waitTime;

            while (TryGetWaitTime(out waitTime))
            {
                // Clears the signal left by ResetQueue's own Set, so the first wait is not
                // skipped.
                _currentAutoResetEvent.Reset();
                // Ends early when Sponsor signals. For example, Wait(1000) with Sponsor(500)
                // arriving after 300 ms wakes at 300 ms, dequeues 500 and waits about 800 ms in
                // total.
                _currentAutoResetEvent.WaitOne(waitTime);
            }
        }

        public void Sponsor(int timeInMs)
        {
            ResetQueue(timeInMs);
        }   

        private bool TryGetWaitTime(out int waitTime)
        {
            lock (_lock)
            {
                if (_waitTimes.Count == 0)
                {
                    waitTime = Int32.MinValue;
                    return false;
                }
                waitTime = _waitTimes.Dequeue();
                return true;
            }
        }

        private void ResetQueue(int waitTimeInMs)
        {
            lock (_lock)
            {
                // Only the newest time is kept, so several Sponsor calls in a row extend the wait
                // once, by the last value.
                _waitTimes.Clear();
                _waitTimes.Enqueue(waitTimeInMs);
            }
            _currentAutoResetEvent.Set();
        }
    }
}
