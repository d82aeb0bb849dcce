/*
 * Event arguments that carry one operation request to handlers; the request is set at construction
 * and never changes.
 */
using System;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Interfaces
{
	public class OperationRequestExecutedEventArgs : EventArgs
	{
		public IOperationRequest OperationRequest { get; }

		public OperationRequestExecutedEventArgs(IOperationRequest request)
		{
			OperationRequest = request;
		}
	}
}
