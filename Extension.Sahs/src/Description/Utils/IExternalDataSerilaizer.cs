/*
 * Turns XML read through an XmlReader into function info objects and into binary tag info.
 */
using System.Collections.Generic;
using System.Xml;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Utils
{
    public interface IExternalDataSerilaizer
    {
        IEnumerable<FunctionInfo> SerializeFunctionInfo(XmlReader xmlReader);

        BinaryTagsInfo SerializeBinaryTagsInfo(XmlReader xmlReader);
    }
}
