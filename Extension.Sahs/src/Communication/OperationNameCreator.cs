/*
 * Builds dot-separated operation names from a Command's enum name plus optional channel, index,
 * block, part or id segments; Session passes these names to BuildOperation.
 */
namespace Extension.Elvotix.Communication
{
    public static class OperationNameCreator
    {
        public static string CreateOperationName(this Command command)
        {
            return command.ToString();
        }

        public static string CreateChannelOperationName(this Command command, ushort channel, byte index)
        {
            return $"{command}.Channel-{channel}.Index-{index}";
        }

        public static string CreateChannelsOperationName(this Command command, string name)
        {
            return $"{command}.AllChannels.{name}";
        }

        /// <summary>
        /// A null argument drops its segment, and id comes before channel, so (5, 3) gives
        /// "&lt;command&gt;.BinaryBlock-5.Channel-3".
        /// </summary>
        public static string CreateReadBinaryBlockOperationName(this Command command, int? id, ushort? channel)
        {
            var channelName = channel == null ? "" : $".Channel-{channel}";
            var idName = id == null ? "" : $".BinaryBlock-{id}";

            return $"{command}{idName}{channelName}";
        }

        /// <summary>
        /// Part precedes id, so (3, 1) yields "&lt;command&gt;.Part-1.Id-3"; with both null the
        /// result is the plain command name.
        /// </summary>
        public static string CreateOperationName(this Command command, int? id, int? part = null)
        {
            var partName = part == null ? "" : $".Part-{part}";
            var idName = id == null ? "" : $".Id-{id}";
            return $"{command}{partName}{idName}";
        }
    }
}
