/*
 * Carries a name read for a group or a device on a channel, built either from already parsed
 * values or from a raw frame.
 */
using Extension.DALI.Communication;
using Extension.DALI.Model;

namespace Extension.DALI.Communication
{
    public class NameReadEventArgs
    {
        public byte Channel { get; }
        public byte Index { get; }
        public GroupOrDevice GroupOrDevice { get; }
        public string Name { get; }

        public NameReadEventArgs(byte outputIndex, byte itemIndex, GroupOrDevice groupOrDevice, string name)
        {
            Channel = outputIndex;
            Index = itemIndex;
            GroupOrDevice = groupOrDevice;
            Name = name;
        }

        public NameReadEventArgs(byte[] rawData)
        {
            // A null frame or one shorter than three bytes leaves every property at its default,
            // so Name stays null.
            if (rawData == null || rawData.Length < 3) return;
            Channel = rawData[1];
            Name = NameParser.ConvertToItemName(rawData);
            // The top bit of byte 2 selects the GroupOrDevice value and the low seven bits give
            // the index; for example, 0x85 gives enum value 1 and index 5.
            GroupOrDevice = (GroupOrDevice)((rawData[2] & 0x80) >> 7);
            Index = (byte)(rawData[2] & 0x7F);
        }
    }
}
