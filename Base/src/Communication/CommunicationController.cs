/*
 * Runs the device communication. Operations and requests are kept by the prioritized executor and
 * executed one after the other on the controller's own background thread, from StartAutomaticMode
 * to Stop: the most urgent first, cyclical ones again in every cycle, at most RefreshRate
 * operations per second (half as many at Slow speed). A request without an operation gets one from
 * the operation factory manager, for the access mode of its property, the grid mode and the
 * simulation mode. Every execution raises OperationExecuted, with the operation's results and the
 * channel it ran on, and updates the connection statistics; an operation that throws is reported to
 * the application error manager as an Error result, unless the controller was stopped while it
 * ran. A scheduled operation that fails is put to the
 * communication situation handler, which may have the rest dropped. A published property filter
 * narrows which of the scheduled cyclical reads run: at once (the cycle in progress is dropped), or
 * from the next cycle when it is the filter event that does not reset the communication.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Communication
{
    public class CommunicationController : ICommunicationController
    {
        #region Fields

        private const int DefaultRefreshRate = 10;

        private readonly IOperationFactoryManager _operationFactoryManager;
        private readonly ConnectionStatistics _connectionStatistics;
        private readonly IEventAggregator _eventAggregator;
        private readonly IApplicationErrorManager _applicationErrorManager;
        private readonly IConnectionController _connectionController;
        /// <summary>
        /// One completion source per request a ScheduleAndWait caller awaits. Complete removes the
        /// entry before setting its result, so each source is completed once, either by Execute or
        /// by Clear.
        /// </summary>
        private readonly ConcurrentDictionary<IOperationRequest, TaskCompletionSource<ExecutionResult>> _waitingRequests =
            new ConcurrentDictionary<IOperationRequest, TaskCompletionSource<ExecutionResult>>();
        /// <summary>
        /// Signalled whenever the executor's elements change and by Stop, so an idle loop stops
        /// waiting before its 100 ms run out.
        /// </summary>
        private readonly AutoResetEvent _wakeUp = new AutoResetEvent(false);
        /// <summary>
        /// Guards _running and _thread together, so two concurrent starts cannot create two loops.
        /// </summary>
        private readonly object _runLock = new object();

        /// <summary>
        /// The thread whose loop is current. Run keeps going only while this equals its own thread,
        /// so setting it to null or to a newer thread ends an older loop. It is volatile so the
        /// loop sees the change without taking the lock.
        /// </summary>
        private volatile Thread _thread;
        private bool _running;
        /// <summary>
        /// Passed to the operation factory manager as the all-channels flag. It affects only
        /// operations built after it changes, not requests that carry their own operation.
        /// </summary>
        private volatile bool _gridMode;
        /// <summary>
        /// The setter keeps this at 1 or more, so OperationsPerSecond and the pause in Run never
        /// divide by zero.
        /// </summary>
        private int _refreshRate = DefaultRefreshRate;
        private CommunicationSpeed _communicationSpeed = CommunicationSpeed.Normal;
        private ICommunicationSituationHandler _communicationSituationHandler;

        #endregion

        public CommunicationController(ICommunication communication, IOperationFactoryManager operationFactoryManager,
            ConnectionStatistics connectionStatistics, IEventAggregator eventAggregator, IApplicationErrorManager applicationErrorManager,
            ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IConnectionController connectionController)
        {
            Communication = communication;
            _operationFactoryManager = operationFactoryManager;
            _connectionStatistics = connectionStatistics;
            _eventAggregator = eventAggregator;
            _applicationErrorManager = applicationErrorManager;
            TimeDrivenCommandQueue = timeDrivenCommandQueue;
            _connectionController = connectionController;

            PrioritizedExecutor = new PrioritizedExecutor<IOperationRequest>();
            // The handler runs on whichever thread changed the executor. It refreshes the counters
            // and wakes the loop, so a newly scheduled request is picked up without waiting out
            // the idle timeout.
            PrioritizedExecutor.ElementsChanged += (sender, args) =>
            {
                UpdateStatistics();
                _wakeUp.Set();
            };
            // TimeDrivenCommandQueue is used here without a null check, unlike the event
            // aggregator, statistics, error manager and connection controller, which are checked
            // before every use.
            ApplyRate();
            // The first filter event drops the cycle in progress (resetQueue true). The one below
            // keeps the current cycle and applies from the next one.
            _eventAggregator?.GetEvent<FilterPropertiesWithPredicateEvent>().Subscribe(filter => FilterRefreshableProperties(filter, true));
            _eventAggregator?.GetEvent<FilterPropertiesWithPredicateEventAndNotResettingCommunication>().Subscribe(filter => FilterRefreshableProperties(filter, false));
        }

        #region Properties

        public ICommunication Communication { get; }

        public ITimeDrivenCommandQueue<ICommunicationCommand> TimeDrivenCommandQueue { get; }

        public PrioritizedExecutor<IOperationRequest> PrioritizedExecutor { get; }

        public ICommunicationSituationHandler CommunicationSituationHandler
        {
            get { return _communicationSituationHandler; }
            set
            {
                _communicationSituationHandler = value;
                // Only the concrete TimeDrivenCommandQueue receives the handler, so the queue and
                // Execute consult the same handler. Another queue implementation keeps its own.
                if (TimeDrivenCommandQueue is TimeDrivenCommandQueue queue)
                    queue.CommunicationSituationHandler = value;
            }
        }

        public int RefreshRate
        {
            get { return _refreshRate; }
            set
            {
                // Zero or negative values become 1. The new rate reaches the command queue at
                // once, and PropertyChanged is raised even when the value did not change.
                _refreshRate = Math.Max(1, value);
                ApplyRate();
                OnPropertyChanged(nameof(RefreshRate));
            }
        }

        public bool HasCyclicalOperations => PrioritizedExecutor.HasCyclicalElements;

        /// <summary>
        /// Counts waiting requests of High or higher priority. UpdateStatistics raises its change
        /// after every executor change and every execution.
        /// </summary>
        public int NumberOfHighPriorityOperationsInProcess =>
            PrioritizedExecutor.CountWaiting(e => e.Priority >= Priority.High);

        #endregion

        #region Events

        public event EventHandler<OperationExecutedEventArgs> OperationExecuted;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Scheduling

        public void Schedule(IOperation operation, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime)
        {
            Schedule(new OperationRequest(operation), priority, executionMode);
        }

        public void Schedule(IEnumerable<IOperation> operations, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime)
        {
            // Each operation is wrapped in its own request. The lazy sequence is enumerated once,
            // when the overload below copies it into a list.
            Schedule(operations.Select(operation => (IOperationRequest)new OperationRequest(operation)), priority, executionMode);
        }

        public void Schedule(IOperationRequest operationRequest, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime)
        {
            PrioritizedExecutor.Schedule(operationRequest, priority, executionMode);
        }

        public void Schedule(IEnumerable<IOperationRequest> operationRequests, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime)
        {
            // The requests are copied into a list first, so the executor receives a fixed set even
            // from a lazy or changing sequence.
            PrioritizedExecutor.Schedule(operationRequests.ToList(), priority, executionMode);
        }

        public void ScheduleOperationForImmediateExecution(IOperation operation)
        {
            ScheduleOperationForImmediateExecution(new OperationRequest(operation));
        }

        public void ScheduleOperationForImmediateExecution(IOperationRequest operationRequest)
        {
            // Goes to the executor's ScheduleFirst rather than the prioritized Schedule; no
            // priority or execution mode is given.
            PrioritizedExecutor.ScheduleFirst(operationRequest);
        }

        public void ScheduleOperationForSingleExecution(IOperation operation, Priority priority)
        {
            ScheduleOperationForSingleExecution(new OperationRequest(operation), priority);
        }

        public void ScheduleOperationForSingleExecution(IOperationRequest operationRequest, Priority priority)
        {
            // Requests are matched by Name, not by instance. A second request whose name is
            // already waiting is dropped rather than merged, so its own priority and value are not
            // used.
            if (!PrioritizedExecutor.IsWaiting(waiting => waiting.Name == operationRequest.Name))
                Schedule(operationRequest, priority, ExecutionMode.OneTime);
        }

        public void ScheduleOperationForSingleExecution(IEnumerable<IOperationRequest> operationRequests, bool highPriority)
        {
            foreach (var operationRequest in operationRequests)
                ScheduleOperationForSingleExecution(operationRequest, highPriority ? Priority.High : Priority.Normal);
        }

        public void WriteProperty(DeviceInfoProperty property)
        {
            // The request carries only the property; Execute has the factory manager build the
            // operation when the request runs.
            ScheduleOperationForImmediateExecution(new OperationRequest(property));
        }

        public void WriteProperty(IOperation operation)
        {
            ScheduleOperationForImmediateExecution(operation);
        }

        public ExecutionResult ScheduleAndWaitUntilExecuted(IOperation operation, Priority priority)
        {
            // Blocks the caller until the request is executed or cleared. The awaited method
            // resumes off the caller's context (ConfigureAwait(false)), so blocking on Result does
            // not need the caller's own thread to finish.
            return ScheduleAndWait(new IOperationRequest[] { new OperationRequest(operation) }, priority).Result;
        }

        public Task<ExecutionResult> ScheduleAndWaitUntilExecutedAsync(IEnumerable<IOperation> operations, Priority priority)
        {
            return ScheduleAndWait(operations.Select(operation => (IOperationRequest)new OperationRequest(operation)).ToList(), priority);
        }

        public ExecutionResult ScheduleAndWaitUntilAllExecuted(IOperation operation, Priority priority)
        {
            return ScheduleAndWaitUntilExecuted(operation, priority);
        }

        public ExecutionResult ScheduleAndWaitUntilAllExecuted(IEnumerable<IOperation> operations, Priority priority)
        {
            return ScheduleAndWaitUntilExecutedAsync(operations, priority).Result;
        }

        public ExecutionResult ScheduleAndWaitUntilAllExecuted(IEnumerable<IOperationRequest> operationRequests, Priority priority)
        {
            return ScheduleAndWait(operationRequests.ToList(), priority).Result;
        }

        public ExecutionResult ScheduleAndWAitUntilAllExecuted(IEnumerable<IOperationRequest> operationRequests, Priority priority)
        {
            return ScheduleAndWaitUntilAllExecuted(operationRequests, priority);
        }

        /// <summary>
        /// Success when every request succeeded, otherwise the first other result. Requests that
        /// are cleared away before they ran end with Nothing.
        /// </summary>
        private async Task<ExecutionResult> ScheduleAndWait(IList<IOperationRequest> operationRequests, Priority priority)
        {
            // The completion sources are registered before scheduling, so a request the loop
            // executes at once still finds its entry. A request that is already awaited shares the
            // existing source. Continuations run asynchronously, so setting a result on the loop
            // thread does not run the waiting code there.
            var waits = operationRequests.Select(request => _waitingRequests.GetOrAdd(request,
                _ => new TaskCompletionSource<ExecutionResult>(TaskCreationOptions.RunContinuationsAsynchronously)).Task).ToList();
            Schedule(operationRequests, priority, ExecutionMode.OneTime);
            // An empty list completes at once and yields Success.
            var results = await Task.WhenAll(waits).ConfigureAwait(false);
            // Example: results Success, Nothing, Error give Nothing, the first non-success result
            // in request order.
            var failed = results.Where(result => result != ExecutionResult.Success).ToList();
            return failed.Count > 0 ? failed[0] : ExecutionResult.Success;
        }

        public void RemoveAllWithSpecifiedOrSmallerPriority(Priority priority)
        {
            PrioritizedExecutor.RemoveAllWithSpecifiedOrSmallerPriority(priority);
        }

        public void SetAllChannelsReading(bool allChannelsReading, bool resetCommunication)
        {
            // Read by Execute for every request whose operation is built after this call.
            _gridMode = allChannelsReading;
            // With a reset, the executor is emptied and waiting callers get Nothing, but the
            // connection statistics are kept.
            if (resetCommunication)
                Clear(false);
        }

        /// <summary>
        /// The filter is given the properties of the cyclical requests; requests without a
        /// property are kept.
        /// </summary>
        private void FilterRefreshableProperties(FilterListDelegate filter, bool resetQueue)
        {
            // Example: cyclical requests for P1, P2, P1 again and one without a property, with a
            // filter that returns only P1, keep both P1 requests and the one without a property;
            // the P2 request is dropped.
            PrioritizedExecutor.FilterCyclical(requests =>
            {
                var kept = new HashSet<DeviceInfoProperty>(filter(requests.Select(r => r.DeviceInfoProperty).Where(p => p != null)));
                return requests.Where(r => r.DeviceInfoProperty == null || kept.Contains(r.DeviceInfoProperty));
            }, resetQueue);
        }

        public void SetCommunicationSpeed(CommunicationSpeed communicationSpeed)
        {
            _communicationSpeed = communicationSpeed;
            ApplyRate();
        }

        private void ApplyRate()
        {
            // The command queue runs at the same pace as this loop, and ApplyRate is called on
            // every rate or speed change so both stay in step.
            TimeDrivenCommandQueue.ExecutionsPerSecond = OperationsPerSecond;
        }

        /// <summary>
        /// Example: RefreshRate 10 gives 10 operations per second at Normal speed and 5 at Slow.
        /// RefreshRate 1 at Slow stays 1 rather than 0.
        /// </summary>
        private int OperationsPerSecond => _communicationSpeed == CommunicationSpeed.Slow ? Math.Max(1, _refreshRate / 2) : _refreshRate;

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool resetStatistics)
        {
            PrioritizedExecutor.Clear();
            // Every caller still waiting in ScheduleAndWait is released with Nothing, including
            // one whose request the loop is executing at that moment. That request's later
            // Complete then finds no entry.
            foreach (var request in _waitingRequests.Keys.ToList())
                Complete(request, ExecutionResult.Nothing);
            if (resetStatistics)
                _connectionStatistics?.Reset();
        }

        #endregion

        #region Running

        public void StartAutomaticMode()
        {
            lock (_runLock)
            {
                // A second start while running does nothing. After Stop a new thread is created,
                // and any older loop ends because _thread no longer names it.
                if (_running)
                    return;
                _running = true;
                // A background thread, so it does not keep the process alive.
                _thread = new Thread(Run) { IsBackground = true, Name = nameof(CommunicationController) };
                _thread.Start();
            }
            if (_connectionStatistics != null)
                _connectionStatistics.IsCommunicationRunning = true;
        }

        /// <summary>
        /// The loop ends after the operation in progress (without waiting for it, so that a
        /// handler of that operation may use the caller's thread), and its failure is not reported;
        /// the scheduled operations stay.
        /// </summary>
        public void Stop()
        {
            lock (_runLock)
            {
                if (!_running)
                    return;
                _running = false;
                // Clearing _thread is what ends the loop; Run never reads _running.
                _thread = null;
            }
            // Ends an idle wait at once. A loop that is sleeping its pause or running an operation
            // finishes that first.
            _wakeUp.Set();
            if (_connectionStatistics != null)
                _connectionStatistics.IsCommunicationRunning = false;
        }

        /// <summary>
        /// Runs until Stop, or until a later StartAutomaticMode has started another loop.
        /// </summary>
        private void Run()
        {
            // Measures from the start of the previous execution, so the pause includes the time
            // the last operation itself took.
            var sinceLastOperation = Stopwatch.StartNew();
            while (_thread == Thread.CurrentThread)
            {
                if (!PrioritizedExecutor.TryGetNext(out var next))
                {
                    // Waits up to 100 ms, less when woken, then rechecks _thread and the executor.
                    _wakeUp.WaitOne(100);
                    continue;
                }

                // Example: at 10 operations per second a slot is 100 ms. If the last operation
                // started 30 ms ago the loop sleeps 70 ms; if it took 130 ms, the next one starts
                // at once.
                var pause = 1000 / OperationsPerSecond - (int)sinceLastOperation.ElapsedMilliseconds;
                if (pause > 0)
                    Thread.Sleep(pause);
                sinceLastOperation.Restart();

                try
                {
                    Execute(next);
                }
                catch (Exception e)
                {
                    // A failing OperationExecuted or executor subscriber must not end the loop.
                    _applicationErrorManager?.ReportError(ApplicationErrorSource.Comms, $"Handling of {next.Element.Name} failed: {e.Message}", e);
                }
            }
        }

        private void Execute(PrioritizedExecutorEventArgs<IOperationRequest> scheduled)
        {
            var request = scheduled.Element;
            // A request with its own operation uses it. Otherwise the factory manager builds one
            // from the property's access mode, the grid mode and the simulation flag, which
            // requires the request to carry a property.
            var operation = request.Operation ?? _operationFactoryManager.GetOperation(request, request.DeviceInfoProperty.PropertiesAccessMode,
                                null, _gridMode, Communication.SimulationEnabled);
            // Stays Error when no operation is built or when it throws, so waiting callers see
            // Error.
            var executionResult = ExecutionResult.Error;
            string message = null;
            var channel = 0;
            var results = new List<IOperationResult>();
            if (operation != null)
            {
                try
                {
                    _eventAggregator?.GetEvent<ExecutingPropertyEvent>().Publish(operation.Name);
                    // The channel is read on each execution, so a change of the selected channel
                    // applies from the next operation. Without a connection controller, channel 0
                    // is used.
                    channel = _connectionController?.SelectedChannel ?? 0;
                    // The value passed is one slot's length, 1000.0 / OperationsPerSecond, e.g.
                    // 100.0 at 10 operations per second.
                    results = operation.Execute(Communication.DeviceAccess, channel, 1000.0 / OperationsPerSecond).ToList();
                    executionResult = Combine(results);
                    // Only the first result's value is copied back, and only to a concrete
                    // Operation.
                    if (results.Count > 0 && operation is Operation executedOperation)
                        executedOperation.Value = results[0].Value;
                    // The first result that carries an error text supplies the message.
                    message = results.Select(result => result.CustomMessageInCaseOfError).FirstOrDefault(text => text != null);
                }
                catch (Exception e)
                {
                    message = e.Message;
                    // Reported only while this loop is still current. After Stop or a restart the
                    // report is dropped, though OperationExecuted below still carries the error
                    // text.
                    if (_thread == Thread.CurrentThread)
                        _applicationErrorManager?.ReportError(ApplicationErrorSource.Comms, $"Operation {operation.Name} failed: {e.Message}", e);
                }
            }

            if (_connectionStatistics != null)
            {
                // A request with a value counts as a write and any other as a read, whether or not
                // an operation was built.
                if (request.Value != null)
                    _connectionStatistics.SentWriteRequests++;
                else
                    _connectionStatistics.SentReadRequests++;
                _connectionStatistics.NumberOfExecutedOperations++;
            }
            try
            {
                UpdateStatistics();
                // The executor is told of the execution before subscribers run. A subscriber that
                // throws reaches the catch in Run.
                PrioritizedExecutor.ReportExecuted(scheduled);
                if (operation != null)
                    OperationExecuted?.Invoke(this, new OperationExecutedEventArgs(operation, executionResult, message, results, channel));
            }
            finally
            {
                // In a finally block, so a caller in ScheduleAndWait is released even when a
                // subscriber throws.
                Complete(request, executionResult);
            }

            // The command queue asks the situation handler about its failed commands; an operation
            // scheduled as such (one an extension built) runs past the queue, so it is asked here.
            var handler = _communicationSituationHandler;
            // Only requests that arrived with their own operation are put to the handler; a
            // request whose operation the factory built is not.
            if (executionResult != ExecutionResult.Success && request.Operation != null && handler != null)
            {
                // The handler judges commands, so the failure is presented as a read command for
                // the operation's property, marked with Cancel and the result.
                var failedCommand = new ReadPropertyCommand(Communication.DeviceAccess, operation.DeviceInfoProperty);
                failedCommand.Cancel(executionResult);
                // If the handler declines, everything scheduled is dropped and waiting callers get
                // Nothing, while the statistics stay. The current request has already received its
                // own result.
                if (!handler.ShouldContinueAfterFirstFailure(failedCommand))
                    Clear(false);
            }
        }

        /// <summary>
        /// A timeout decides over an error, an error over success (Executed and Completed count as
        /// success); no results is a success.
        /// </summary>
        private static ExecutionResult Combine(IEnumerable<IOperationResult> results)
        {
            var all = results.Select(result => result.Result).ToList();
            // Example: Executed, Error, Timeout give Timeout; Completed, Error give Error; an
            // empty list gives Success.
            if (all.Contains(ExecutionResult.Timeout))
                return ExecutionResult.Timeout;
            var failed = all.Where(result => result != ExecutionResult.Success && result != ExecutionResult.Executed
                                             && result != ExecutionResult.Completed).ToList();
            return failed.Count > 0 ? failed[0] : ExecutionResult.Success;
        }

        private void Complete(IOperationRequest request, ExecutionResult executionResult)
        {
            // TryRemove makes completion happen at most once per registration. A request that no
            // one awaits is skipped.
            if (_waitingRequests.TryRemove(request, out var waiting))
                waiting.TrySetResult(executionResult);
        }

        private void UpdateStatistics()
        {
            if (_connectionStatistics != null)
            {
                _connectionStatistics.NumberOfAllOperations = PrioritizedExecutor.NumberOfAllOperations;
                // Waiting requests are split into writes and reads by whether they carry a value.
                _connectionStatistics.AwaitingWriteRequests = PrioritizedExecutor.CountWaiting(e => e.Element.Value != null);
                _connectionStatistics.AwaitingManualReadRequests = PrioritizedExecutor.CountWaiting(e => e.Element.Value == null);
            }
            OnPropertyChanged(nameof(NumberOfHighPriorityOperationsInProcess));
        }

        #endregion
    }
}
