/*
 * Builds text labels for commands and service operations, adding the channel as ".Ch" plus its
 * number.
 */
namespace Extension.Uds.Model
{
    public static class ExtensionMethods
    {
        public static string Render(this Command command)
        {
            return $"{command.ToString()}";
        }

        public static string Render(this Command command, byte channel)
        {
            return $"{command.ToString()}.Ch{channel}";
        }

        /// <summary>
        /// Data is printed as two hex digits, so channel 3 with data 10 gives "ExecuteService.Ch3."
        /// then the code name and ".0A".
        /// </summary>
        public static string Render(this OperationCode operationCode, byte channel, byte data)
        {
            return $"ExecuteService.Ch{channel}.{operationCode.ToString()}.{data.ToString("X2")}";
        }
    }
}
