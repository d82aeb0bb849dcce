/*
 * Adds one call to the analog device property filter contract, which switches on the logger
 * properties.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wzs.Model {
	public interface IWzsPropertiesFilter : IAnalogDevicePropertiesFilter {
		void ActivateLoggerProperties();
	}
}
