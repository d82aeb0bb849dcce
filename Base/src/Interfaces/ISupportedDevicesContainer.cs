/*
 * A part of the program that adds its own groups to the supported-devices list.
 */
using System.Collections.Generic;

namespace lanleLor.Base.Interfaces
{
	public interface ISupportedDevicesContainer
	{
		IEnumerable<SupportedDevices> GetSupportedDevices();
	}
}
