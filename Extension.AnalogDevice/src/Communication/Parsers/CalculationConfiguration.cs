/*
 * Decodes a fixed-layout configuration record for one calculation instance from a device response
 * into read-only properties, turning enumerated fields into enums through AnalogDeviceConverters
 * and the bit helpers. All of the work happens in the constructor, and a record shorter than 16
 * bytes leaves every property at its default value.
 */
using System;
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class CalculationConfiguration
    {
        public CalculationConfiguration(byte[] bytes)
        {
            // Bytes 0 to 15 are read below, so 16 is the shortest record that can be decoded
            // without an index error; longer input is accepted and the extra bytes are ignored.
            if (bytes.Count() < 16)
                return;

            // Only bits 0 to 3 of the first byte carry the instance number, and the upper bits are
            // dropped.
            InstanceNumber = bytes[0].GetRangeAsByte(0, 3);
            CalculationInstanceInUse = AnalogDeviceConverters.ToInstanceUse(bytes[1].GetBitAsByte(0));
            Input1 = bytes[2];
            Input2 = bytes[3];
            ArithmeticOperationType = AnalogDeviceConverters.ToArithemticOperation(bytes[4].GetRangeAsByte(0, 7));
            CompareOperationType = AnalogDeviceConverters.ToCompareOperation(bytes[4].GetRangeAsByte(0, 7));
            SendWhenTrue = bytes[5];
            SendWhenFalse = bytes[6];
            ObjectDataType = AnalogDeviceConverters.ToObjectDataType(bytes[7].GetRangeAsByte(0, 7));
            ObjectSendCondition = AnalogDeviceConverters.ToObjectSendMode(bytes[8].GetRangeAsByte(0, 7));
            // The interval spans bytes 9 to 12; BitConverter reads them in the machine's byte
            // order before the value is converted to a time.
            CyclicSendInterval = AnalogDeviceConverters.ToTime(BitConverter.ToInt32(new[] {bytes[9], bytes[10], bytes[11], bytes[12]}, 0));
            DeltaToSend = bytes[13];
            FunctionType = AnalogDeviceConverters.ToFunctionType(bytes[14].GetBitAsByte(0));
            Hysteresis = bytes[15];
        }

        public int InstanceNumber { get; private set; }
        public AnalogInstanceUse CalculationInstanceInUse { get; private set; }
        public byte Input1 { get; private set; }
        public byte Input2 { get; private set; }
        public AnalogArithmeticOperationType ArithmeticOperationType { get; private set; }
        public AnalogCompareOperationType CompareOperationType { get; private set; }
        public byte SendWhenTrue { get; private set; }
        public byte SendWhenFalse { get; private set; }
        public AnalogObjectDataType ObjectDataType { get; private set; }
        public AnalogObjectSendMode ObjectSendCondition { get; private set; }
        public AnalogTime CyclicSendInterval { get; private set; }
        public byte DeltaToSend { get; private set; }
        public AnalogFunctiontype FunctionType { get; private set; }
        public byte Hysteresis { get; private set; }
    }
}
