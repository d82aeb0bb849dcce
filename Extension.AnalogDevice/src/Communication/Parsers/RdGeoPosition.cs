/*
 * Decodes a position response. Byte 2 packs the GPS quality in its low nibble and the detected
 * sensor type in its high nibble, and bytes 3 to 8 hold longitude, latitude and height as three
 * unsigned 16-bit values kept unscaled. Input shorter than nine bytes leaves every property at its
 * default.
 */
using System;
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class RdGeoPosition
    {
        public RdGeoPosition(byte[] bytes)
        {
            if (bytes.Count() < 9)
                return;
            ResponseCode = bytes[0];
            CalculationInstance = bytes[1];
            GPSDataQuality = AnalogDeviceConverters.ToGPSQuality(bytes[2].GetRangeAsByte(0, 3));
            DetectedSensorType = AnalogDeviceConverters.ToDetectedSensorType(bytes[2].GetRangeAsByte(4, 7));
            // BitConverter reads each pair in the machine's byte order: bytes 3 and 4 form the
            // longitude, 5 and 6 the latitude, and 7 and 8 the height.
            Longitude = BitConverter.ToUInt16(bytes, 3);
            Latitude = BitConverter.ToUInt16(bytes, 5);
            HeightAboveSeaLevel = BitConverter.ToUInt16(bytes, 7);
        }

        public byte ResponseCode { get; private set; }
        public byte CalculationInstance { get; private set; }
        public AnalogGPSDataQuality GPSDataQuality { get; private set; }
        public AnalogDetectedSensorType DetectedSensorType { get; private set; }
        public ushort Longitude { get; private set; }
        public ushort Latitude { get; private set; }
        public ushort HeightAboveSeaLevel { get; private set; }
    }
}
