/*
 * Builds property-name strings by formatting a command's text after "Ch" and the channel number,
 * then appending item numbers and group-or-device names. There are no separators except in the
 * range form. For example, channel 2, item 5 and GroupOrDevice.Group give "Ch2", then the command,
 * then "Group5".
 */
using Extension.DALI.Communication;
using Extension.DALI.Model;

namespace Extension.DALI.Communication
{
    public static class ExtensionMethods
    {
        public static string CreatePropertyName(this Command command)
        {
            return command.ToString();
        }

        public static string CreatePropertyName(this Command command, byte channel)
        {
            return string.Format("Ch{0}{1}", channel, command);
        }

        public static string CreatePropertyName(this Command command, byte channel, byte from, byte to)
        {
            // Only this form separates its parts, giving "Ch1", the command, ".From0.To15" for
            // from 0 and to 15.
            return string.Format("Ch{0}{1}.From{2}.To{3}", channel, command, from, to);
        }

        public static string CreatePropertyName(this Command command, byte channel, byte itemNumber)
        {
            // The item number follows the command directly, so channel 1 and item 12 give "Ch1",
            // the command, then "12".
            return string.Format("Ch{0}{1}{2}", channel, command, itemNumber);
        }

        public static string CreatePropertyName(this Command command, byte channel, byte itemNumber, GroupOrDevice groupOrDevice)
        {
            // The group-or-device name comes before the item number, unlike the three-argument
            // form above.
            return string.Format("Ch{0}{1}{2}{3}", channel, command, groupOrDevice, itemNumber);
        }

        public static string CreatePropertyName(this ExecutedCommand command, byte channel, byte itemNumber, GroupOrDevice groupOrDevice)
        {
            return string.Format("Ch{0}{1}{2}{3}", channel, command, groupOrDevice, itemNumber);
        }
    }
}
