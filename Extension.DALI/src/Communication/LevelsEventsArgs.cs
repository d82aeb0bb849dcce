/*
 * Decodes a levels frame into channel, offset, group-or-device kind and the trailing level bytes.
 * It handles two frame layouts and has no length checks.
 */
using Extension.DALI.Model;
using System.Linq;

namespace Extension.DALI.Communication
{
    public class LevelsEventsArgs
    {
        public byte Channel { get; private set; }
        public GroupOrDevice GroupOrDevice { get; private set; }
        public byte Offset { get; private set; }
        public byte[] Levels { get; private set; }

        /// <summary>
        /// Instances come only from the two factory methods.
        /// </summary>
        private LevelsEventsArgs()
        {
        }

        public static LevelsEventsArgs CreateForNewDaliDevices(byte[] rawData)
        {
            // Byte 1 is the channel. Bit 7 of byte 2 picks Device (0) or Group (1), and its low 7
            // bits are the offset, so 0x85 gives Group and offset 5. Levels start at byte 3. An
            // array shorter than 3 bytes throws.
            return new LevelsEventsArgs
            {
                Offset = (byte)(rawData[2] & 0x7F),
                Channel = rawData[1],
                GroupOrDevice = (GroupOrDevice)((rawData[2] & (byte)0x80) >> 7),
                Levels = rawData.Skip(3).ToArray()
            };
        }

        public static LevelsEventsArgs CreateForOldDaliDevices(byte[] rawData)
        {
            // Byte 0 packs the offset in its high nibble and the channel in its low nibble, so
            // 0x23 gives offset 2 and channel 3. The kind is always Group.
            return new LevelsEventsArgs
            {
                Offset = (byte)(rawData[0] >> 4),
                Channel = (byte)(rawData[0] & 0x0f),
                GroupOrDevice = GroupOrDevice.Group,
                Levels = rawData.Skip(1).ToArray()
            };
        }
    }
}
