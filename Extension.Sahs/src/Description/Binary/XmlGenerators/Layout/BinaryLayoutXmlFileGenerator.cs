/*
 * Builds the layout XML file from a sequence of layout nodes. The result is an XDocument with a
 * UTF-8 declaration and a <description> root that carries the xsi namespace and a
 * noNamespaceSchemaLocation of "./resources.xsd". Each node adds one child, produced by its
 * ToXmlNode, and the whole document is wrapped as an XmlFile of type Layout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Extension.Elvotix.Description.Binary.Models;

namespace Extension.Elvotix.Description.Binary.XmlGenerators.Layout
{
    public class BinaryLayoutXmlFileGenerator : IXmlGenerator
    {
        public XmlFile Generate(IEnumerable<IBinarySerializedElementNode> binaryElementNode)
        {
            var document = CreateXmlDocumentWithDeclaration();

            document.Add(GenerateContentToRootElement(binaryElementNode));

            return new XmlFile(XmlFileType.Layout, document);
        }

        private XDocument CreateXmlDocumentWithDeclaration()
        {
            return new XDocument()
            {
                Declaration = new XDeclaration("1.0", "utf-8", null)
            };
        }

        private XElement GenerateContentToRootElement(IEnumerable<IBinarySerializedElementNode> binaryElementNode)
        {
            XNamespace xsiNs = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

            return new XElement("description",
                new XAttribute(XNamespace.Xmlns + "xsi", xsiNs.NamespaceName),
                new XAttribute(xsiNs + "noNamespaceSchemaLocation", "./resources.xsd"),
                GenerateContent(binaryElementNode)
                );
        }

        /// <summary>
        /// Select is lazy, but the XElement constructor that receives this sequence enumerates it
        /// at once. Every node's ToXmlNode therefore runs during Generate, in input order.
        /// </summary>
        private IEnumerable<XElement> GenerateContent(IEnumerable<IBinarySerializedElementNode> binaryElementNodes)
        {
            return binaryElementNodes.Select(x => x.ToXmlNode());
        }
    }
}
