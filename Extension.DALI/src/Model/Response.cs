using System.Collections.Generic;
using System.Linq;

using Extension.DALI.ExtensionMethods;

namespace Extension.DALI.Model
{
    public class Response
    {
        public byte Channel { get; set; }

        /// <summary>
        ///     True or false representing whether device is used or not. Index in list is index of device.
        /// </summary>
        public List<bool> UsedDevices { get; set; }

        public List<int> UsedDeviceIds { get; set; }

        /// <summary>
        ///     Parses response from the device
        /// </summary>
        /// <param name="byteArray">Response array.</param>
        /// <returns>
        ///     Result with <see cref="Response" /> instance on success and exception on failure.
        /// </returns>
        public static Response GetUsedDeviceIds(byte[] byteArray)
        {
            // both formats available
            if (byteArray.Length > 10)
            {
                byteArray = byteArray.Skip(byteArray.Length - 10).ToArray();
            }

            List<int> deviceIndexes = byteArray.ToUsedDeviceIds().ToList();

            return new Response
                       {
                           Channel = (byte) byteArray.GetChannelFromResponse(),
                           UsedDeviceIds = deviceIndexes
                       };
        }

        public static Response GetUsedDevices(byte[] byteArray)
        {
            if (byteArray == null)
            {
                return null;
            }

            // both formats available
            if (byteArray.Length > 10)
            {
                byteArray = byteArray.Skip(byteArray.Length - 10).ToArray();
            }

            List<bool> deviceIndexes = byteArray.ToUsedDevices().ToList();

            return new Response
                       {
                           Channel = (byte) byteArray.GetChannelFromResponse(),
                           UsedDevices = deviceIndexes
                       };
        }
    }
}
