/*
 * Holds the object index and offset of a single meter property.
 */
namespace lanleLor.Quasator.Devices
{
    internal class MeterValueLocation
    {
        public byte ObjectIdx { get; }
        public byte Offset { get; }

        public MeterValueLocation(byte objectIdx, byte offset)
        {
            ObjectIdx = objectIdx;
            Offset = offset;
        }
    }
}
