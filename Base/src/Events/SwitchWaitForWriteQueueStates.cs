/*
 * States published through SwitchWaitForWriteQueueEvent.
 */
namespace lanleLor.Base.Events
{
	public enum SwitchWaitForWriteQueueStates
	{
		InSync,
		WaitForWriteQueueStateClear,
		Enable
	}
}
