/*
 * Executes the queued commands one at a time on its own background thread, leaving at least
 * 1000 / ExecutionsPerSecond ms between the starts of two commands. A failed command is tried again
 * while the communication situation handler asks for it; when the handler does not want to go on
 * after a failure, the commands queued behind it are ended with an Error result. Instance is the
 * queue the program shares (the operations that are given no queue use it).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;

namespace lanleLor.Communication
{
    public class TimeDrivenCommandQueue : ITimeDrivenCommandQueue<ICommunicationCommand>
    {
        public static TimeDrivenCommandQueue Instance { get; } = new TimeDrivenCommandQueue();

        private readonly object _lock = new object();
        private readonly Queue<ICommunicationCommand> _commands = new Queue<ICommunicationCommand>();
        private readonly Stopwatch _runningTime = new Stopwatch();
        private Thread _thread;
        private int _executionsPerSecond = 10;
        private long _numberOfExecutions;

        public int ExecutionsPerSecond
        {
            get { return _executionsPerSecond; }
            set { _executionsPerSecond = Math.Max(1, value); }
        }

        public ICommunicationSituationHandler CommunicationSituationHandler { get; set; }

        public TimeSpan RunningTime => _runningTime.Elapsed;

        public double AverageExecutionsPerSecond
        {
            get
            {
                var seconds = _runningTime.Elapsed.TotalSeconds;
                return seconds > 0 ? Interlocked.Read(ref _numberOfExecutions) / seconds : 0;
            }
        }

        public void Enqueue(ICommunicationCommand command)
        {
            Enqueue(new[] { command });
        }

        public void Enqueue(IEnumerable<ICommunicationCommand> commands)
        {
            lock (_lock)
            {
                foreach (var command in commands)
                    _commands.Enqueue(command);
                if (_thread == null)
                {
                    _thread = new Thread(Run) { IsBackground = true, Name = nameof(TimeDrivenCommandQueue) };
                    _thread.Start();
                }
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Ends every waiting command with an Error result.
        /// </summary>
        private void Clear()
        {
            lock (_lock)
            {
                while (_commands.Count > 0)
                    End(_commands.Dequeue());
            }
        }

        private static void End(ICommunicationCommand command)
        {
            (command as CommunicationCommandBase)?.Cancel(ExecutionResult.Error);
        }

        private void Run()
        {
            var sinceLastCommand = Stopwatch.StartNew();
            while (true)
            {
                ICommunicationCommand command;
                lock (_lock)
                {
                    while (_commands.Count == 0)
                    {
                        _runningTime.Stop();
                        Monitor.Wait(_lock);
                    }
                    command = _commands.Dequeue();
                    _runningTime.Start();
                }

                var pause = 1000 / ExecutionsPerSecond - (int)sinceLastCommand.ElapsedMilliseconds;
                if (pause > 0)
                    Thread.Sleep(pause);
                sinceLastCommand.Restart();

                Execute(command);
            }
        }

        private void Execute(ICommunicationCommand command)
        {
            var handler = CommunicationSituationHandler;
            var failedAttempts = 0;
            command.Execute();
            Interlocked.Increment(ref _numberOfExecutions);
            while (command.Result != ExecutionResult.Success && handler != null
                   && handler.ShouldAttemptAgainAfterFailure(command, ++failedAttempts))
            {
                command.Execute();
                Interlocked.Increment(ref _numberOfExecutions);
            }
            if (command.Result != ExecutionResult.Success && handler != null && !handler.ShouldContinueAfterFirstFailure(command))
                Clear();
        }
    }
}
