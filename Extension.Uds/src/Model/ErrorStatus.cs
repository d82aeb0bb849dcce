/*
 * Fault codes decoded by casting raw bytes, so member order sets each value, with NoError as 0.
 */
namespace Extension.Uds.Model
{
	public enum ErrorStatus
	{
		NoError,
		OverTemperature,
		Shorted,
		NoLoad,
		Overvoltage,
		HardFault,
		MainsFault,
		LoadBreak,
		NetFault,
		Overloaded,
		LoadTypeConflict,
		InternalCommunicationFailure
	}
}
