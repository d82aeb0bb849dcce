/*
 * Runs the device communication: operations are scheduled one time or cyclically with a priority
 * and executed one after the other on a background thread, the most urgent first; cyclical ones
 * run again in every refresh cycle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Interfaces
{
	public interface ICommunicationController : INotifyPropertyChanged
	{
		ICommunication Communication { get; }

		ITimeDrivenCommandQueue<ICommunicationCommand> TimeDrivenCommandQueue { get; }

		PrioritizedExecutor<IOperationRequest> PrioritizedExecutor { get; }

		ICommunicationSituationHandler CommunicationSituationHandler { get; set; }

		/// <summary>
		/// Telegrams per second.
		/// </summary>
		int RefreshRate { get; set; }

		bool HasCyclicalOperations { get; }

		int NumberOfHighPriorityOperationsInProcess { get; }

		event EventHandler<OperationExecutedEventArgs> OperationExecuted;

		void Schedule(IOperation operation, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime);
		void Schedule(IEnumerable<IOperation> operations, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime);
		void Schedule(IOperationRequest operationRequest, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime);
		void Schedule(IEnumerable<IOperationRequest> operationRequests, Priority priority = Priority.Normal, ExecutionMode executionMode = ExecutionMode.OneTime);

		void ScheduleOperationForImmediateExecution(IOperation operation);
		void ScheduleOperationForImmediateExecution(IOperationRequest operationRequest);

		/// <summary>
		/// Schedules the operation once, unless an operation of the same name is still waiting.
		/// </summary>
		void ScheduleOperationForSingleExecution(IOperation operation, Priority priority);
		void ScheduleOperationForSingleExecution(IOperationRequest operationRequest, Priority priority);
		void ScheduleOperationForSingleExecution(IEnumerable<IOperationRequest> operationRequests, bool highPriority);

		/// <summary>
		/// Writes at once, ahead of everything waiting.
		/// </summary>
		void WriteProperty(DeviceInfoProperty property);
		void WriteProperty(IOperation operation);

		ExecutionResult ScheduleAndWaitUntilExecuted(IOperation operation, Priority priority);
		Task<ExecutionResult> ScheduleAndWaitUntilExecutedAsync(IEnumerable<IOperation> operations, Priority priority);
		ExecutionResult ScheduleAndWaitUntilAllExecuted(IOperation operation, Priority priority);
		ExecutionResult ScheduleAndWaitUntilAllExecuted(IEnumerable<IOperation> operations, Priority priority);
		ExecutionResult ScheduleAndWaitUntilAllExecuted(IEnumerable<IOperationRequest> operationRequests, Priority priority);
		ExecutionResult ScheduleAndWAitUntilAllExecuted(IEnumerable<IOperationRequest> operationRequests, Priority priority);

		void RemoveAllWithSpecifiedOrSmallerPriority(Priority priority);

		/// <summary>
		/// Grid mode: channel properties are read for all channels at once.
		/// </summary>
		void SetAllChannelsReading(bool allChannelsReading, bool resetCommunication);

		void SetCommunicationSpeed(CommunicationSpeed communicationSpeed);

		/// <summary>
		/// Removes every scheduled operation and resets the statistics.
		/// </summary>
		void Clear();

		/// <summary>
		/// Removes every scheduled operation; the statistics are reset only when asked.
		/// </summary>
		void Clear(bool resetStatistics);

		void StartAutomaticMode();

		void Stop();
	}
}
