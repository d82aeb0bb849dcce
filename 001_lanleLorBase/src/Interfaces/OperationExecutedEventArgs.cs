/*
 * Raised by the communication controller after each executed operation, with its overall result.
 */
using System;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Interfaces
{
	public class OperationExecutedEventArgs : EventArgs
	{
		public IOperation Operation { get; }

		public ExecutionResult ExecutionResult { get; }

		public string Message { get; }

		public OperationExecutedEventArgs(IOperation operation, ExecutionResult executionResult, string message)
		{
			Operation = operation;
			ExecutionResult = executionResult;
			Message = message;
		}
	}
}
