/*
 * Parses meter configuration bytes: bit 0 of byte 0 enables the intermediate meter, and byte 1
 * holds the start type in its low nibble and the stop type in its high nibble.
 */
namespace lanleLor.Quasator.Model
{
    public class MeterConfiguration
    {
        public StartType StartType { get; }
        public StopType StopType { get; }

        public bool IntermediateMeterIsEnabled { get; }

        public MeterConfiguration(byte[] data)
        {
            IntermediateMeterIsEnabled = (data[0] & 0b1) == 1;

            StartType = (StartType) (data[1] & 0xF);
            StopType = (StopType) (data[1] >> 4);
        }
    }
}
