/*
 * Sorts the execution mode names into the two kinds the communication controller runs: cyclical
 * operations stay scheduled and run again in every refresh cycle, all others run once.
 */
namespace lanleLor.Base
{
	public static class ExecutionModeExtensions
	{
		public static bool IsCyclical(this ExecutionMode executionMode)
		{
			return executionMode >= ExecutionMode.Cyclic || executionMode == ExecutionMode.Cyclical || executionMode == ExecutionMode.RandomFromPriorityList;
		}
	}
}
