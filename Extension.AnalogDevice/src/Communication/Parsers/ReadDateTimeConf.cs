/*
 * Decodes a seven-byte date and time configuration record; any other length leaves every property
 * at its default. The masks pick bit fields out of bytes 0 and 6, and the UTC offset minutes come
 * from a coded byte.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class ReadDateTimeConf
    {
        /// <summary>
        /// Selects the low four bits of byte 0.
        /// </summary>
        private const int InstanceNumberMask = 0x0F;
        /// <summary>
        /// Selects the low two bits of byte 6.
        /// </summary>
        private const int DSTInputFormatMask = 0x03;
        /// <summary>
        /// Selects bit 7 of byte 6, which is shifted down to give 0 or 1.
        /// </summary>
        private const int HemishpereMask = 0x80;

        public ReadDateTimeConf(byte[] input)
        {
            if (input.Length != 7)
                return;
            InstanceNumber = (byte) (input[0] & InstanceNumberMask);
            SensorType = (AnalogDetectedSensorType) input[1];
            TimeFormat = (TimeFormat) input[2];
            // The byte is stored unsigned, so the value ranges from 0 to 255.
            UTCOffsetHours = input[3];
            UTCOffsetMinutes = DecodeUTCOffsetMinutes(input[4]);
            DSTOffsetHours = input[5];
            DSTInputFormat = (DSTInputFormat) (input[6] & DSTInputFormatMask);
            Hemisphere = (Hemisphere) ((input[6] & HemishpereMask) >> 7);
        }

        public byte InstanceNumber { get; private set; }
        public AnalogDetectedSensorType SensorType { get; private set; }
        public TimeFormat TimeFormat { get; private set; }
        public int UTCOffsetHours { get; private set; }
        public int UTCOffsetMinutes { get; private set; }
        public byte DSTOffsetHours { get; private set; }
        public DSTInputFormat DSTInputFormat { get; private set; }
        public Hemisphere Hemisphere { get; private set; }

        /// <summary>
        /// Codes 0 to 6 run from -45 to 45 minutes in 15-minute steps, so code 5 gives 30; any
        /// other code falls back to 0, the same result as code 3.
        /// </summary>
        private int DecodeUTCOffsetMinutes(int code)
        {
            switch (code)
            {
                case 0:
                    return -45;
                case 1:
                    return -30;
                case 2:
                    return -15;
                case 3:
                    return 0;
                case 4:
                    return 15;
                case 5:
                    return 30;
                case 6:
                    return 45;
            }
            return 0;
        }
    }
}
