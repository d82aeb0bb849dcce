/*
 * Decodes a logic instance setup record of at least 12 bytes into the instance number, usage
 * state, function type, four input selectors and output inversion; shorter input leaves every
 * property at its default.
 */
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class LogicConfiguration
    {
        public LogicConfiguration(byte[] bytes)
        {
            if (bytes.Length < 12)
                return;

            // Bits 0 to 3 of byte 0 hold the instance number.
            InstanceNumber = bytes[0].GetRangeAsByte(0, 3);
            LogicInstanceInUse = AnalogDeviceConverters.ToInstanceUse(bytes[1].GetBitAsByte(0));
            // The byte is cast directly, so values with no named member pass through.
            FunctionType = (LogicFunctionType) bytes[2];
            Input1 = bytes[3];
            Input2 = bytes[4];
            Input3 = bytes[5];
            Input4 = bytes[6];
            // Only a value of exactly 1 means inverted; 0 and every other value read as false.
            InvertedOutput = bytes[7] == 1;
        }

        public int InstanceNumber { get; private set; }
        public AnalogInstanceUse LogicInstanceInUse { get; private set; }
        public LogicFunctionType FunctionType { get; private set; }
        public bool InvertedOutput { get; private set; }
        public byte Input1 { get; private set; }
        public byte Input2 { get; private set; }
        public byte Input3 { get; private set; }
        public byte Input4 { get; private set; }
    }
}
