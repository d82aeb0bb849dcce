/*
 * Deserializes the common XML files with XmlSerializer. Binary tags are read from the whole
 * document as one BinaryTagsInfo object. Function infos are collected by scanning the reader and
 * deserializing each element named "function" as one FunctionInfo. A null reader throws
 * ArgumentNullException before any reading starts.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Utils
{
    public class ExternalDataSerilaizer : IExternalDataSerilaizer
    {
        public BinaryTagsInfo SerializeBinaryTagsInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeBinaryTagsInfo. XmlReader cannot be null");

            try
            {
                var serializer = new XmlSerializer(typeof(BinaryTagsInfo));
                return (BinaryTagsInfo)serializer.Deserialize(xmlReader);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public IEnumerable<FunctionInfo> SerializeFunctionInfo(XmlReader xmlReader)
        {
            CheckXmlReader(xmlReader, "Cannot serialize SerializeFunctionInfo. XmlReader cannot be null");

            var functionInfos = new List<FunctionInfo>();

            // Each Deserialize call consumes one <function> element, and the loop keeps reading to
            // the end of the document. A document with no function elements yields an empty list.
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "function")
                {
                    try
                    {
                        // A new XmlSerializer is created for each element; its FunctionInfo
                        // mapping accepts the element by its XmlRoot name "function".
                        var serializer = new XmlSerializer(typeof(FunctionInfo));
                        functionInfos.Add((FunctionInfo)serializer.Deserialize(xmlReader));
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }

            return functionInfos;
        }

        private void CheckXmlReader(XmlReader xmlReader, string errorMessage)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("Cannot serialize BinaryTagsInfo. XmlReader cannot be null");
            }
        }
    }
}
