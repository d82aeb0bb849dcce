/*
 * How often a scheduled operation runs. OneTime and Cyclical are the two kinds the communication
 * controller knows; the other names are the ones callers use and belong to one of the two (see
 * ExecutionModeExtensions.IsCyclical).
 */
namespace lanleLor.Base
{
	public enum ExecutionMode
	{
		OneTime,
		Cyclical,

		Once,
		Single,
		SingleExecutionFirst,
		SingleExecutionUntilSuccessful,
		MultipleExecutionLast,
		SendImmediateOnce,
		Immediate,
		Immediately,
		BlockingSync,
		Asynchronous,
		BackgroundSingle,
		Fastwritable,
		Writable,
		WRITE_SORTED,
		READ_ASYNC,
		Silent,
		Response,
		RandomFromPriorityList,
		DistinctOperation,
		ParallelOperation,
		RetryQueueUntilSuccessful,
		ShortAddress,

		Cyclic,
		Periodic,
		Periodically,
		OnceInPeriod,
		Repeat,
		Repeated,
		Repetitive,
		Repetitively,
		Infinitive,
		Refresh
	}
}
