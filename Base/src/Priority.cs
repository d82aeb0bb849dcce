/*
 * Priority of a scheduled operation. A larger value is more urgent: the communication controller
 * executes the most urgent pending operation first. The names are the ones the callers use.
 */
namespace lanleLor.Base
{
	public enum Priority
	{
		Idle = 0,
		Last = 1,
		Monitoring = 2,
		Low = 3,
		UnderNormalCommands = 4,
		BelowNormal = 5,
		Normal = 6,
		NormalCommands = 7,
		COMFORT = 8,
		Medium = 9,
		GuiOperation = 10,
		ValueReadByUser = 11,
		OperationCalledByUser = 12,
		UserOperation = 13,
		COMMAND = 14,
		High = 15,
		Highest = 16
	}
}
