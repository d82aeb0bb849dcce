/*
 * Lets an extension decide what the command queue does when a command to its device fails, and
 * what the communication controller does when a scheduled operation fails.
 */
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.Interfaces
{
	public interface ICommunicationSituationHandler
	{
		/// <summary>
		/// False drops the commands (or the scheduled operations) waiting after the failed one.
		/// </summary>
		bool ShouldContinueAfterFirstFailure(ICommunicationCommand communicationCommand);

		bool ShouldAttemptAgainAfterFailure(ICommunicationCommand communicationCommand, int numberOfFailedAttempts);
	}
}
