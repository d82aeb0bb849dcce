/*
 * Decodes the device's configuration overview. Byte 0 packs the channel and threshold instance
 * counts, byte 1 the optional features, and byte 2 the calculation and logic instance counts.
 * Bytes 3 and 4 hold the in-use bits of four calculation and four logic instances, and each byte
 * from index 5 on becomes one ChannelInstance. HasThresholds in ReadConfigOverviewExtensions reads
 * the resulting channel list. Input shorter than five bytes leaves the counts and flags at their
 * defaults.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class ReadConfigOverview : IReadConfigOverview
    {
        public ReadConfigOverview(byte[] bytes)
        {
            // Set before the length check, so the list is empty rather than null on short input.
            ChannelsInstances = new List<ChannelInstance>();
            if (bytes.Length < 5)
                return;
            // The low nibble of byte 0 is the channel count and the high nibble is the threshold
            // count, so each ranges from 0 to 15.
            NumberOfChannelInstances = bytes[0].GetRangeAsByte(0, 3);
            NumberOfTresholdInstances = bytes[0].GetRangeAsByte(4, 7);
            TimeMasterImplemented = AnalogDeviceConverters.ToNoYes(bytes[1].GetBitAsByte(0));
            GPSDataImplemented = AnalogDeviceConverters.ToNoYes(bytes[1].GetBitAsByte(1));
            INLCorrectionImplemented = AnalogDeviceConverters.ToNoYes(bytes[1].GetBitAsByte(2));
            NumberOfCalculationInstances = bytes[2].GetRangeAsByte(0, 3);
            NumberOfLogicInstances = bytes[2].GetRangeAsByte(4, 7);
            // Bits 0 to 3 stand for instances 1 to 4; the upper four bits of bytes 3 and 4 are not
            // read.
            CalculationInstance1InUse = AnalogDeviceConverters.ToNoYes(bytes[3].GetBitAsByte(0));
            CalculationInstance2InUse = AnalogDeviceConverters.ToNoYes(bytes[3].GetBitAsByte(1));
            CalculationInstance3InUse = AnalogDeviceConverters.ToNoYes(bytes[3].GetBitAsByte(2));
            CalculationInstance4InUse = AnalogDeviceConverters.ToNoYes(bytes[3].GetBitAsByte(3));
            LogicInstance1InUse = AnalogDeviceConverters.ToNoYes(bytes[4].GetBitAsByte(0));
            LogicInstance2InUse = AnalogDeviceConverters.ToNoYes(bytes[4].GetBitAsByte(1));
            LogicInstance3InUse = AnalogDeviceConverters.ToNoYes(bytes[4].GetBitAsByte(2));
            LogicInstance4InUse = AnalogDeviceConverters.ToNoYes(bytes[4].GetBitAsByte(3));
            // The list length follows the bytes left after index 5, not NumberOfChannelInstances.
            // For example, an 8-byte array yields three instances and a 5-byte array yields an
            // empty list.
            ChannelsInstances = bytes.Skip(5).Select(b => new ChannelInstance(b)).ToList();
        }

        public int NumberOfChannelInstances { get; private set; }
        public int NumberOfTresholdInstances { get; private set; }
        public AnalogNoYes TimeMasterImplemented { get; private set; }
        public AnalogNoYes GPSDataImplemented { get; private set; }
        public AnalogNoYes INLCorrectionImplemented { get; private set; }
        public int NumberOfCalculationInstances { get; private set; }
        public int NumberOfLogicInstances { get; private set; }
        public AnalogNoYes CalculationInstance1InUse { get; private set; }
        public AnalogNoYes CalculationInstance2InUse { get; private set; }
        public AnalogNoYes CalculationInstance3InUse { get; private set; }
        public AnalogNoYes CalculationInstance4InUse { get; private set; }
        public AnalogNoYes LogicInstance1InUse { get; private set; }
        public AnalogNoYes LogicInstance2InUse { get; private set; }
        public AnalogNoYes LogicInstance3InUse { get; private set; }
        public AnalogNoYes LogicInstance4InUse { get; private set; }

        public IEnumerable<ChannelInstance> ChannelsInstances { get; private set; }
    }
}
