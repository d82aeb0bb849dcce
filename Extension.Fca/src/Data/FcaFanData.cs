/*
 * Decodes a raw fan status response into read-only properties. Byte 0 is the fan number, byte 1
 * packs the automatic, forced, control value and four limit flags, byte 2 carries the lock flag,
 * bytes 3 and 4 are current and required speed, and an optional byte 5 holds the speed limits.
 */
using lanleLor.AnalogDevice;
using lanleLor.Utils;

namespace lanleLor.Fca.Data
{
    public class FcaFanData
    {
        public byte FanNumber { get; }

        public bool FanLocked { get;  } 
        public AnalogNoYes AutomaticOperationIsActive { get;  } 
        public AnalogNoYes ForcedOperation { get;   } 
        public byte CurrentControlValue { get;  }

        public byte CurrentSpeed { get; }
        
        public byte MinSpeedLimit { get; }
        
        public byte MaxSpeedLimit { get;  }

        public byte RequiredSpeed { get; } 

        public bool Limit1IsActive { get; }
        public bool Limit2IsActive { get; }
        public bool Limit3IsActive { get; }
        public bool Limit4IsActive { get; }

        public FcaFanData(byte[] rawData)
        {
            // With fewer than five bytes, every property keeps its default value (0 or false).
            if (rawData.Length < 5)
            {
                return;
            }

            FanNumber = rawData[0];
            FanLocked = rawData[2].GetBitAsBool(2);
            AutomaticOperationIsActive = rawData[1].GetBitAsByte(1).ToNoYes();
            ForcedOperation = rawData[1].GetBitAsByte(7).ToNoYes();
            // CurrentControlValue reads bit 0 of the same byte that holds the flag bits.
            CurrentControlValue = rawData[1].GetBitAsByte(0);
            Limit1IsActive = rawData[1].GetBitAsBool(6);
            Limit2IsActive = rawData[1].GetBitAsBool(5);
            Limit3IsActive = rawData[1].GetBitAsBool(4);
            Limit4IsActive = rawData[1].GetBitAsBool(3);
            CurrentSpeed = rawData[3];
            RequiredSpeed = rawData[4];
            // A five-byte response is valid; MinSpeedLimit and MaxSpeedLimit then stay 0.
            if (rawData.Length < 6)
            {
                return;
            }
            // Byte 5 splits into two three-bit fields: bits 0–2 hold the minimum, bits 3–5 the
            // maximum.
            MinSpeedLimit = rawData[5].GetRangeAsByte(0, 2);
            MaxSpeedLimit = rawData[5].GetRangeAsByte(3, 5);
        }
    }
}
