/*
 * Carries the error that the application error manager has just received.
 */
using System;

namespace lanleLor.Base
{
	public class ApplicationErrorManagerEventArgs : EventArgs
	{
		public ApplicationError ApplicationError { get; }

		public ApplicationErrorManagerEventArgs(ApplicationError applicationError)
		{
			ApplicationError = applicationError;
		}
	}
}
