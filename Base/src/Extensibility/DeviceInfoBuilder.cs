/*
 * Builds an extension's own DeviceInfo from a shared description, so that changes one extension
 * makes to its properties do not reach the others that start from the same description.
 */
using System.IO;
using System.Xml.Serialization;
using lanleLor.Base;

namespace lanleLor.Extensibility
{
    public static class DeviceInfoBuilder
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(DeviceInfo));

        /// <summary>
        /// A deep copy made through the description's XML form; a null description gives an
        /// empty DeviceInfo.
        /// </summary>
        public static DeviceInfo Build(DeviceInfo description)
        {
            if (description == null)
                return new DeviceInfo();

            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, description);
                stream.Position = 0;
                var copy = (DeviceInfo)Serializer.Deserialize(stream);
                copy.Properties = copy.Properties ?? new DeviceInfoProperty[0];
                return copy;
            }
        }
    }
}
