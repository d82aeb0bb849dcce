/*
 * Executes queued commands one at a time, no faster than its rate allows, and measures how fast it
 * goes.
 */
using System;
using System.Collections.Generic;

namespace lanleLor.Base.Interfaces.Communication
{
    public interface ITimeDrivenCommandQueue<T>
    {
        double AverageExecutionsPerSecond { get; }
        TimeSpan RunningTime { get; }
        int ExecutionsPerSecond { get; set; }

        void Enqueue(T command);
        void Enqueue(IEnumerable<T> commands);
    }
}
