/*
 * Raised by the communication controller after each executed operation, with its overall result,
 * the results for each property and the channel it ran on.
 */
using System;
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Interfaces
{
	public class OperationExecutedEventArgs : EventArgs
	{
		public IOperation Operation { get; }

		public ExecutionResult ExecutionResult { get; }

		public string Message { get; }

		public IList<IOperationResult> Results { get; }

		public int Channel { get; }

		public OperationExecutedEventArgs(IOperation operation, ExecutionResult executionResult, string message,
			IList<IOperationResult> results, int channel)
		{
			Operation = operation;
			ExecutionResult = executionResult;
			Message = message;
			Results = results;
			Channel = channel;
		}
	}
}
