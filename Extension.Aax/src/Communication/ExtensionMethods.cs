/*
 * Builds the text labels AaxDevice attaches to each operation: the command name, optionally
 * prefixed with the channel and followed by a scene action or command id.
 */
using lanleLor.Aax.Model;

namespace lanleLor.Aax.Communication
{
    public static class ExtensionMethods
    {
        public static string Render(this AaxCommand command)
        {
            return command.ToString();
        }
        
        public static string Render(this AaxCommand command, byte channel)
        {
            return $"Ch{channel}.{command}";
        }

        /// <summary>
        /// The command itself is left out: channel 2, Read, assignment 3 gives "Ch2.Read.3".
        /// </summary>
        public static string Render(this AaxCommand command, byte channel, SceneAction sceneAction, byte scene)
        {
            return $"Ch{channel}.{sceneAction}.{scene}";
        }
        
        public static string Render(this AaxCommand command, byte channel, CommandId commandId)
        {
            return $"Ch{channel}.{command}.{commandId}";
        }
    }
}
