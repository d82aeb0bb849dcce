/*
 * Turns a stream of binary values into a description XML document by driving a LayoutIterator over
 * the layout nodes. Four callbacks share two local variables: root, which new elements are
 * appended to, and currentNode, which attributes are added to. The element callback creates
 * elements and the attribute callback adds name/value attributes. The two manipulating callbacks
 * move root down into nested elements and back up out of them. Whatever element root points to
 * when iteration ends becomes the document's root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Extension.Elvotix.Description.Binary.Models;
using Extension.Elvotix.Description.Binary.Values;
using Extension.Elvotix.Description.Binary.Values.Tokens;

namespace Extension.Elvotix.Description.Binary.XmlGenerators.Values
{
    public class BinaryDescriptionXmlFileGeneration : IXmlGenerator
    {
        private readonly Stream _valuesStream;
        private readonly ILayoutIterator _layoutIterator;

        public BinaryDescriptionXmlFileGeneration(Stream valuesStream)
        {
            if (valuesStream == null)
            {
                throw new ArgumentNullException("values stream cannot be null");
            }
            // The stream is only read when Generate runs.
            _valuesStream = valuesStream;
            _layoutIterator = new LayoutIterator();
        }

        public XmlFile Generate(IEnumerable<IBinarySerializedElementNode> binaryElementNode)
        {
            var document = CreateXmlDocumentWithDeclaration();
            XElement root = null;
            XElement currentNode = null;

            _layoutIterator.SetOnElementAction(x =>
            {
                // The first element becomes the root. Each later one is appended under the current
                // root and becomes the target for attributes.
                if (root == null)
                {
                    root = new XElement(x.ElementTag.Name);

                    currentNode = root;
                }
                else
                {
                    currentNode = new XElement(x.ElementTag.Name);

                    root.Add(currentNode);
                }
            });

            _layoutIterator.SetOnAttribiuteAction((x, y) =>
            {
                // Attributes go to the last element created, with the value written through
                // ToString. This relies on an element callback having run first, because
                // currentNode is null until then.
                currentNode.Add(new XAttribute(x.AttributeTag.Name, y.ToString()));
            });

            _layoutIterator.SetXmlManipulatingActions(() =>
            {
                // Descends: the last created element becomes the parent for the elements that
                // follow, and currentNode is cleared until the next element arrives.
                root = currentNode;
                currentNode = null;
            },
                    () =>
                    {
                        // Ascends: the current parent becomes the attribute target again and root
                        // moves to its parent. At the top level, where there is no parent, root
                        // stays put.
                        currentNode = root;
                        if (root != null && root.Parent != null)
                        {
                            root = root.Parent;
                        }
                    });

            // The as cast passes the nodes on only when the sequence is an
            // IEnumerable<BinaryLayoutElement>; otherwise the iterator receives null.
            _layoutIterator.IterateLayouts(_valuesStream, binaryElementNode as IEnumerable<BinaryLayoutElement>);
            document.Add(root);

            return new XmlFile(XmlFileType.Description, document);
        }

        private XDocument CreateXmlDocumentWithDeclaration()
        {
            return new XDocument()
            {
                Declaration = new XDeclaration("1.0", "utf-8", null)
            };
        }
    }
}
