/*
 * Payload of DisconnectEvent: whether the connection was closed because of an error, and a message.
 */
namespace lanleLor.Base.Events
{
	public class DisconnectEventArgs
	{
		public bool DueToError { get; }

		public string Message { get; }

		public DisconnectEventArgs(bool dueToError, string message)
		{
			DueToError = dueToError;
			Message = message;
		}
	}
}
