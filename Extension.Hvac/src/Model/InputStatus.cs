/*
 * Wraps one input's raw reading together with its channel and index, and derives an overwritten
 * flag and an error flag from the bytes.
 */
namespace Extension.Hvac.Model
{
    using System;

    public class InputStatus
    {
        public byte Channel { get; }
        public byte InputIndex { get; }
        public byte[] RawData { get; }

        public bool ValueOverwritten { get; }
        public bool InputHasAnError { get; }

        public InputStatus(byte channel, byte inputIndex, byte[] rawData)
        {
            this.Channel = channel;
            this.InputIndex = inputIndex;
            this.RawData = rawData;

            // With fewer than two bytes no 16-bit value can be read, so both flags stay false.
            if (rawData.Length < 2)
            {
                return;
            }

            this.ValueOverwritten = rawData[rawData.Length - 1] != 0;

            // The first two bytes form a 16-bit value in the machine's byte order. A value of 0 or
            // 0xFFFF marks an error; for example, bytes FF FF set InputHasAnError.
            var analogValue = BitConverter.ToUInt16(rawData, 0);

            if (analogValue == 0 ||
                analogValue == 0xFFFF)
            {
                {
                    this.InputHasAnError = true;
                }
            }
        }
    }
}
