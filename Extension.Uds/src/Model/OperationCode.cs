/*
 * Service codes sent as the fourth byte of an ExecuteService request, after the channel.
 */
namespace Extension.Uds.Model
{
	public enum OperationCode
	{
		SwitchOnOff = 0x01,
		SetLevel = 0x02,
		SetRawLevel = 0x03,
		RetriggerServiceIntervalTimer = 0x04,
		ClearOperatingHours = 0x05,
		TriggerLoadTest = 0x06,
		AcknowledgeFault = 0x07
	}
}
