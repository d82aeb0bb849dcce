/*
 * Event arguments that carry one communication command, set at construction and changed by no
 * other code here.
 */
using lanleLor.Base.Interfaces.Communication;
using System;

namespace lanleLor.Base
{
	public class CommandOperationEventArgs : EventArgs
	{
		public ICommunicationCommand Command { get; private set; }

		public CommandOperationEventArgs(ICommunicationCommand command)
		{
			Command = command;
		}
	}
}
