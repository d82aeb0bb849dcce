/*
 * Base for decoded device replies. It keeps byte 0 as the response code and leaves the remaining
 * bytes to each subclass, and an empty array throws on this first read.
 */
namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Base class for all data sent from AA/X device.
    /// </summary>
    public abstract class DeviceData
    {
        /// <summary>
        /// Response code received from device.
        /// </summary>
        public byte ResponseCode { get; protected set; }

        protected DeviceData(byte[] input)
        {
            ResponseCode = input[0];
        }
    }
}
