/*
 * Loads the default device descriptions from DefaultDescription.xml in the folder of the executing
 * assembly. The result has three possible outcomes callers must handle: an empty list when the
 * file does not exist, null when opening, parsing or deserializing throws, and otherwise the
 * loaded list.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Extension.DALI.Model;

namespace lanleLor.Talmevio.Devices
{
    public static class DescriptionReader
    {
        public static List<DeviceDescription> TryReadDescription()
        {
            var deviceDescription = new List<DeviceDescription>();
            var uri = new System.Uri(Assembly.GetExecutingAssembly().CodeBase);
            // CodeBase is a URI, so LocalPath turns it into a file path before the directory is
            // taken.
            var filePath = Path.Combine(Path.GetDirectoryName(uri.LocalPath) ?? string.Empty,"DefaultDescription.xml");

            if (File.Exists(filePath))
            {
                try
                {
                    using (var file = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var serializer = new XmlSerializer(typeof (List<LightDeviceDescription>));
                        // DTD processing is prohibited, so a file that contains a DTD throws and
                        // the method returns null.
                        using (var reader = XmlReader.Create(file, new XmlReaderSettings {DtdProcessing = DtdProcessing.Prohibit}))
                        {
                            // The XML is read as a list of LightDeviceDescription and exposed as
                            // DeviceDescription through IEnumerable covariance.
                            deviceDescription =
                                new List<DeviceDescription>((IEnumerable<DeviceDescription>) serializer.Deserialize(reader));
                        }
                        file.Close();

                    }
                }
                catch (System.Exception)
                {
                    deviceDescription = null;
                }

            }
            return deviceDescription;

        }
    }
}
