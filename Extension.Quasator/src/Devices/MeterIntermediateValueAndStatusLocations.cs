/*
 * Holds one meter's object index and the offsets of its intermediate value and status, read as a
 * pair.
 */
namespace lanleLor.Quasator.Devices
{
    internal class MeterIntermediateValueAndStatusLocations
    {
        public byte ObjectIdx { get; }
        public byte OffsetForIntermediateValue { get; }
        public byte OffsetForIntermediateStatus { get; }

        public MeterIntermediateValueAndStatusLocations(byte objectIdx, byte offsetForIntermediateValue, byte offsetForIntermediateStatus)
        {
            ObjectIdx = objectIdx;
            OffsetForIntermediateValue = offsetForIntermediateValue;
            OffsetForIntermediateStatus = offsetForIntermediateStatus;
        }
    }
}
