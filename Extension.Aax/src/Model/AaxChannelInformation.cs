/*
 * Supplies the value range each output channel accepts, chosen from the object data type in the
 * device's configuration for that channel. The declared range and the value range are the same,
 * and thresholds always get (0, 0).
 */
using lanleLor.Aax.Interfaces;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Model;
using System;
using System.Linq;

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// A class that contains information about channel, calculated from device capabilities.
    /// </summary>
    public class AaxChannelInformation : IChannelInformation
    {
        private readonly IAaxDevice _device;

        public AaxChannelInformation(IAaxDevice device)
        {
            _device = device;
        }

        public Tuple<double, double> GetDeclaredMinMaxValuesForChannel(byte channelNumber)
        {
            return GetMinMaxValuesForChannelValue(channelNumber);
        }

        public Tuple<double, double> GetMinMaxValuesForChannelValue(byte channelNumber)
        {
            // The channel number is a position in the device's configuration list, and ElementAt
            // throws if it is past the end.
            var objectDataType = _device.ChannelsConfigurations.ElementAt(channelNumber).ObjectDataType;
            switch (objectDataType)
            {
                case AnalogObjectDataType.BIT8_SIGNED: return new Tuple<double, double>(-128, 127);
                case AnalogObjectDataType.BIT8_UNSIGNED: return new Tuple<double, double>(0, 255);
                // This type is treated as a percentage, so its range is 0 to 100 rather than the
                // full 0 to 255 of a byte.
                case AnalogObjectDataType.BIT8_DPT_5001: return new Tuple<double, double>(0, 100);
                case AnalogObjectDataType.BIT16_SIGNED: return new Tuple<double, double>(short.MinValue, short.MaxValue);
                case AnalogObjectDataType.BIT16_UNSIGNED: return new Tuple<double, double>(0, ushort.MaxValue);
                // Both float types share a fixed range of -1000 to 1000 instead of their full
                // numeric range.
                case AnalogObjectDataType.BIT16_FLOAT: return new Tuple<double, double>(-1000, 1000);
                case AnalogObjectDataType.BIT32_FLOAT: return new Tuple<double, double>(-1000, 1000);
                // Reached only for an analog type not listed above, and the exception carries no
                // message.
                default: throw new ArgumentException();
            }
        }

        public Tuple<double, double> GetMinMaxValuesForThreshold(byte channelNumber, byte thresholdNumber)
        {
            return new Tuple<double, double>(0, 0);
        }
    }
}
