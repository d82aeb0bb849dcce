/*
 * Splits a device's raw discovery data into named values for the details view.
 */
using System.Collections.Generic;
using lanleLor.Ip.Devices;

namespace lanleLor.Ip.RawData
{
    public interface IRawDataFactory
    {
        IEnumerable<KeyValuePair<string, string>> Parse(Devices.RawData rawData);
    }
}
