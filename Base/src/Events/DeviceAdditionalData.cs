/*
 * Payload of ShowDeviceDataAdditionalDataEvent: one named value about the connected device (e.g. a
 * firmware version) and the line it is shown on.
 */
namespace lanleLor.Base.Events
{
	public class DeviceAdditionalData
	{
		public string Name { get; }

		public string Value { get; }

		public int Line { get; }

		public DeviceAdditionalData(string name, string value, int line = 0)
		{
			Name = name;
			Value = value;
			Line = line;
		}
	}
}
