/*
 * Converts XML read through an XmlReader into description model objects using XmlSerializer.
 * SerializeBinaryTagsInfo deserializes the reader's content as a single BinaryTagsInfo, while each
 * of the other public methods steps through the reader with Read() and, whenever the current node
 * has a given element name, lets XmlSerializer consume that element into the matching Info type
 * and collects the results in a list. Every public method first passes the reader to
 * CheckXmlReader, so a null reader fails with ArgumentNullException and a method-specific message.
 * Deserialization errors are rethrown unchanged, so a single bad element ends the whole call and
 * no partial list is returned.
 */
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models.Info;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Utils
{
    public class ExternalDataSerializer : IExternalDataSerializer
    {
        /// <summary>
        /// Reads the reader's content as one BinaryTagsInfo; if the root element does not fit that
        /// type, XmlSerializer throws InvalidOperationException and the catch passes it on as is.
        /// </summary>
        public BinaryTagsInfo SerializeBinaryTagsInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeBinaryTagsInfo. XmlReader cannot be null");
            try
            {
                var serializer = new XmlSerializer(typeof(BinaryTagsInfo));
                return (BinaryTagsInfo)serializer.Deserialize(xmlReader);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The loop advances node by node; when the current node is named "function", Deserialize
        /// reads that element and moves the reader past it, and the next Read continues from there.
        /// With no matching node the result is an empty list.
        /// </summary>
        public IEnumerable<FunctionInfo> SerializeFunctionInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeFunctionInfo. XmlReader cannot be null");
            var result = new List<FunctionInfo>();
            while (xmlReader.Read())
            {
                // XmlReader.Name is the qualified name and the comparison is exact, so a prefixed
                // or differently cased element does not match.
                if (xmlReader.Name == "function")
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(FunctionInfo));
                        result.Add((FunctionInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan as SerializeFunctionInfo, keyed on "channel" elements and producing
        /// ChannelInfo objects.
        /// </summary>
        public IEnumerable<ChannelInfo> SerializeChannelInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeChannelInfo. XmlReader cannot be null");
            var result = new List<ChannelInfo>();
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "channel")
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(ChannelInfo));
                        result.Add((ChannelInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan, keyed on the exact camel-cased name "datapointType".
        /// </summary>
        public IEnumerable<DatapointTypeInfo> SerializeDatapointTypeInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeDataPointTypeInfo. XmlReader cannot be null");
            var result = new List<DatapointTypeInfo>();
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "datapointType")
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(DatapointTypeInfo));
                        result.Add((DatapointTypeInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan, keyed on "device" elements.
        /// </summary>
        public IEnumerable<DeviceInfo> SerializeDeviceInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeDeviceInfo. XmlReader cannot be null");
            var result = new List<DeviceInfo>();
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "device")
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(DeviceInfo));
                        result.Add((DeviceInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan, keyed on "pairing" elements.
        /// </summary>
        public IEnumerable<PairingInfo> SerializePairingInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializePairingInfo. XmlReader cannot be null");
            var result = new List<PairingInfo>();
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "pairing")
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(PairingInfo));
                        result.Add((PairingInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan, keyed on "parameter" elements.
        /// </summary>
        public IEnumerable<ParameterInfo> SerializeParameterInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeParameterInfo. XmlReader cannot be null");
            var result = new List<ParameterInfo>();
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "parameter")
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(ParameterInfo));
                        result.Add((ParameterInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan, keyed on "state" elements.
        /// </summary>
        public IEnumerable<StateInfo> SerializeStateInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeStateInfo. XmlReader cannot be null");
            var result = new List<StateInfo>();
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "state")
                {
                    try
                    {
                        var serializer = new XmlSerializer(typeof(StateInfo));
                        result.Add((StateInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Guard that each public method runs before touching the reader; the caller's message
        /// becomes the exception text.
        /// </summary>
        private void CheckXmlReader(XmlReader xmlReader, string errorMessage)
        {
            if (xmlReader == null)
            {
                // The parameter name reported is "xmlReader", whichever public method made the
                // call.
                throw new ArgumentNullException(nameof(xmlReader), errorMessage);
            }
        }
    }
}
