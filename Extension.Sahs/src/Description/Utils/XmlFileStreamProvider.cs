/*
 * Maps each common info file kind to its embedded resource and opens it as a stream. Description
 * files live under one manifest prefix and binary tags under another. The device file is opened by
 * the name last passed to SetDeviceName, so that call must come first.
 */
using System.IO;

namespace Extension.Elvotix.Description.Utils
{
    public class XmlFileStreamProvider : IXmlFileStreamProvider
    {
        private const string xmlProjectManifestPrefix = "Extension.Sahs.Description.Xml.Files";
        private const string binaryProjectManifestPrefix = "Extension.Sahs.Description.Binary.Layout.BinaryTags.Files";

        private string deviceFileName;

        public XmlFileStreamProvider()
        {
        }

        public Stream ProvideCommonFileStream(XmlCommonInfoFile xmlInfoFile)
        {
            switch (xmlInfoFile)
            {
                case XmlCommonInfoFile.Channnels:
                    // Example: Channnels opens
                    // "Extension.Sahs.Description.Xml.Files.channels.xml"; a missing resource
                    // yields a null stream.
                    return GetXmlEmbeddedResource($"{xmlProjectManifestPrefix}.channels.xml");
                case XmlCommonInfoFile.Parameters:
                    return GetXmlEmbeddedResource($"{xmlProjectManifestPrefix}.parameters.xml");
                case XmlCommonInfoFile.Functions:
                    return GetXmlEmbeddedResource($"{xmlProjectManifestPrefix}.functions.xml");
                case XmlCommonInfoFile.BinaryTags:
                    return GetXmlEmbeddedResource($"{binaryProjectManifestPrefix}.binary_tags.xml");
                default:
                    // Any enum value without a case here throws instead of returning a stream.
                    throw new System.Exception("Not implemented case");
            }
        }

        private Stream GetXmlEmbeddedResource(string fileName)
        {
            return EmbededResourceUtil.GetStream(fileName);
        }

        public Stream ProvideDeviceFileStream()
        {
            // Uses the name stored by SetDeviceName, which is taken relative to the description
            // files prefix.
            return GetXmlEmbeddedResource($"{xmlProjectManifestPrefix}.{deviceFileName}");
        }

        public void SetDeviceName(string fileName)
        {
            deviceFileName = fileName;
        }
    }
}
