/*
 * Opens streams for the four shared XML info files chosen by XmlCommonInfoFile, and for a device
 * file whose name is given through SetDeviceName.
 */
using System.IO;

namespace Extension.Elvotix.Description.Utils
{
    public enum XmlCommonInfoFile
    {
        Functions,
        Channnels,
        BinaryTags,
        Parameters
    }

    public interface IXmlFileStreamProvider
    {
        Stream ProvideCommonFileStream(XmlCommonInfoFile xmlInfoFile);

        void SetDeviceName(string fileName);

        Stream ProvideDeviceFileStream();
    }
}
