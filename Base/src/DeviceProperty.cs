/*
 * A device property addressed by object and property number alone, for reads that are not
 * described in a device's description (e.g. the application object read right after connecting).
 */
using Knx.Bus.Common;

namespace lanleLor.Base
{
	public class DeviceProperty : DeviceInfoProperty
	{
		public DeviceProperty(string name, byte objectId, byte propertyId, PropertyDataType propertyDataType)
		{
			Name = name;
			ObjectId = objectId;
			PropertyId = propertyId;
			EibPropertyDataType = propertyDataType.ToString();
			ChannelsAware = "NoChannels";
		}
	}
}
