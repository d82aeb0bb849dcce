/*
 * Wraps a seven-byte status record and exposes bytes 0 to 6 as typed properties: power, operation
 * mode, temperature, vertical swing, horizontal swing, fan stage and silent mode. The
 * parameterless constructor fills every byte with the 0xF0 unchanged marker, so any field left
 * unset goes out as 0xF0 when SetStatus sends it. Power reads any nonzero byte as on, while the
 * swing and silent flags are true only for 1. The byte-array constructor keeps the given array,
 * and ToBytes returns that same array.
 */
using System.Linq;
namespace Extension.Lorvivia.Model
{
    public class Status
    {
        internal const byte UnchangedData = 0xF0;

        public bool PowerStatus
        {
            get { return RawData[0] != 0; }
            set { RawData[0] = value ? (byte) 1 : (byte) 0; }
        }

        public OperationMode OperationMode
        {
            get { return (OperationMode) RawData[1]; }
            set { RawData[1] = (byte) value; }
        }

        public byte Temperature
        {
            get { return RawData[2]; }
            set { RawData[2] = value; }
        }

        public bool SwingVertical
        {
            get { return RawData[3] == 1; }
            set { RawData[3] = value ? (byte) 1 : (byte) 0; }
        }

        public bool SwingHorizontal
        {
            get { return RawData[4] == 1; }
            set { RawData[4] = value ? (byte) 1 : (byte) 0; }
        }

        public byte FanStage
        {
            get { return RawData[5]; }
            set { RawData[5] = value; }
        }

        public bool SilentMode
        {
            get { return RawData[6] == 1; }
            set { RawData[6] = value ? (byte) 1 : (byte) 0; }
        }

        public byte[] RawData { get; }

        public Status()
        {
            RawData = Enumerable.Repeat(UnchangedData, 7).ToArray();
        }

        public Status(byte[] rawData)
        {
            RawData = rawData;
        }

        public byte[] ToBytes()
        {
            return RawData;
        }
    }
}
