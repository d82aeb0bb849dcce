/*
 * Defines a Prism event whose payload bundles a setting name, its execution result and an optional
 * message.
 */
using lanleLor.Base.Interfaces.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ExecutedPropertyArgs
	{
		public string PropertyName { get; }
		public ExecutionResult Result { get; }
		public string CustomMessage { get; }

		/// <summary>
		/// When the message is omitted, CustomMessage is an empty string rather than null.
		/// </summary>
		public ExecutedPropertyArgs(string propertyName, ExecutionResult result, string customMessage = "")
		{
			PropertyName = propertyName;
			Result = result;
			CustomMessage = customMessage;
		}
	}

	public class ExecutedPropertyEvent : CompositePresentationEvent<ExecutedPropertyArgs>
	{
	}
}
