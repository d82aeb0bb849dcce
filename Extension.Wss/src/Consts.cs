/*
 * Holds the fixed number of device inputs for use across the plug-in.
 */
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.Wss
{
    internal class Consts
    {
        /// <summary>
        /// Number of inputs of the device.
        /// </summary>
        internal const int NumberOfWssInputs = 4;
    }
}
