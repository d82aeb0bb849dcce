/*
 * Decodes a channel-state reply. Byte 1 is the channel index and byte 2 carries seven status flags
 * in bits 0 to 6, from which a single Failure is also derived.
 */
using lanleLor.Utils;

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Data received form AA/X device after reading channel state.
    /// </summary>
    public class RdStateData : DeviceData
    {
        public byte ChannelIndex { get; }

        public bool InputSignalOverwritten { get; }

        public bool ObjectValueOverwritten { get; }

        public bool ShortCircuit { get; }

        public bool OpenLoop { get; }

        public bool ForcedOperation { get; }

        public bool CyclicMonitoringIsConfigured { get; }

        public bool CyclicMonitoringIsActive { get; }

        public Failure Failure { get; }

        public RdStateData(byte[] input)
            : base(input)
        {
            ChannelIndex = input[1];
            InputSignalOverwritten = BitUtils.GetBitAsBool(input[2], 0);
            ObjectValueOverwritten = BitUtils.GetBitAsBool(input[2], 1);
            ShortCircuit = BitUtils.GetBitAsBool(input[2], 2);
            OpenLoop = BitUtils.GetBitAsBool(input[2], 3);
            ForcedOperation = BitUtils.GetBitAsBool(input[2], 4);
            CyclicMonitoringIsConfigured = BitUtils.GetBitAsBool(input[2], 5);
            CyclicMonitoringIsActive = BitUtils.GetBitAsBool(input[2], 6);
            // Short circuit wins when both failure bits are set. With neither bit set, Failure
            // keeps the enum's default value, which OutputViewProperties still renders.
            if (ShortCircuit) Failure = Model.Failure.ShortCircuit;
            else if (OpenLoop) Failure = Model.Failure.OpenLoop;
        }

        public override string ToString()
        {
            // Only the channel and the two overwrite flags are printed, so the failure and
            // monitoring flags are left out.
            return $"Channel index: {ChannelIndex}, input signal overwritten: {InputSignalOverwritten}, object value overwritten: {ObjectValueOverwritten}";
        }
    }
}
