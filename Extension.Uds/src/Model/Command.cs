/*
 * Command codes sent as the second request byte after the server id; changing a value changes what
 * the device is asked.
 */
namespace Extension.Uds.Model
{
	public enum Command
	{
		ReadDeviceConfiguration = 0x01,
		ReadChannelConfiguration = 0x02,
		ExecuteService = 0x03,
		QueryChannelRuntimeStatus = 0x05,
		QueryTimerAndCounters = 0x06,
		QueryElectricalReadings = 0x07,
		QueryOutputStatus = 0x8
	}
}
