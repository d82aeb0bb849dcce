/*
 * Switches groups of analog-device properties on or off: general properties, read properties for
 * given channel indexes, calculator properties and logic properties. A separate call turns every
 * property off.
 */
using System.Collections;
using System.Collections.Generic;

namespace lanleLor.AnalogDevice.Interfaces
{
    public interface IAnalogDevicePropertiesFilter
    {
        void ActivateGeneralProperties();

        void ActivateReadChannelRelatedProperties(IEnumerable<byte> channelIndexes);

        void ActivateCalculatorProperties();

        void ActivateLogicProperties();

        void DeactivateAllProperties();
    }
}
