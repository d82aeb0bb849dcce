/*
 * Shows an additional line of device data (name and value); null clears it.
 */
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class ShowDeviceDataAdditionalDataEvent : CompositePresentationEvent<DeviceAdditionalData>
	{
	}
}
