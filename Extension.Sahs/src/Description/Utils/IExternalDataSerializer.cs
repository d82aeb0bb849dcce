/*
 * Turns XML read through an XmlReader into description info objects, with one method per kind of
 * info. Seven of the eight methods return a sequence of info objects. Binary tags instead yield a
 * single BinaryTagsInfo, which gathers the tag layout models.
 */
using System.Collections.Generic;
using System.Xml;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models.Info;

namespace Extension.Elvotix.Description.Utils
{
    public interface IExternalDataSerializer
    {
        IEnumerable<FunctionInfo> SerializeFunctionInfo(XmlReader xmlReader);
        BinaryTagsInfo SerializeBinaryTagsInfo(XmlReader xmlReader);
        IEnumerable<DatapointTypeInfo> SerializeDatapointTypeInfo(XmlReader xmlReader);
        IEnumerable<DeviceInfo> SerializeDeviceInfo(XmlReader xmlReader);
        IEnumerable<PairingInfo> SerializePairingInfo(XmlReader xmlReader);
        IEnumerable<ParameterInfo> SerializeParameterInfo(XmlReader xmlReader);
        IEnumerable<StateInfo> SerializeStateInfo(XmlReader xmlReader);
        IEnumerable<ChannelInfo> SerializeChannelInfo(XmlReader xmlReader);
    }
}
