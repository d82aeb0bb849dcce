/*
 * One node of a binary layout tree: an element token, its resolved tag, its attribute entries and
 * its child nodes, plus path and flag settings that callers fill in. ToXmlNode writes the node as
 * a <layout> element with name and path, optional flag attributes, one <value> per attribute and
 * one <entry> or <array> reference per child. Children are referenced by name, not nested.
 * CompareTo orders nodes by path, so sorting puts shallower paths first.
 */
using Extension.Elvotix.Description.Binary.Iterator.Layout.Tokens;
using Extension.Elvotix.Description.Binary.XmlGenerators;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Extension.Elvotix.Description.Binary.Models
{
    public class BinaryLayoutElement : IBinarySerializedElementNode, IComparable
    {
        public ElementToken BinaryElementToken { get; private set; }

        /// <summary>
        /// Null when no tag definition matched the token; the XML output then uses "tag:{TagValue}"
        /// as the name.
        /// </summary>
        public ElementTag ElementTag { get; set; }

        public IList<AttributeElement> AttributesElements { get; private set; }

        public IList<BinaryLayoutElement> Children { get; private set; }

        /// <summary>
        /// Slash-separated path. It must be set before ToXmlNode, because XAttribute rejects a null
        /// value, and before CompareTo, which splits it.
        /// </summary>
        public string Path { get; set; }
        public int Offset { get; set; }
        public bool Combined { get; set; }
        public bool LargeCount { get; set; }
        public bool Set { get; set; }

        public int MaxOccurrence { get; set; }
        public int MaxChildCount { get; set; }

        public BinaryLayoutElement(ElementToken token, ElementTag elementTag)
        {
            AttributesElements = new List<AttributeElement>();
            Children = new List<BinaryLayoutElement>();
            BinaryElementToken = token;
            ElementTag = elementTag;
        }

        public XElement ToXmlNode()
        {
            var xmlLayoutNode = new XElement("layout");
            AddCommonAttribiutes(xmlLayoutNode);
            AddFlagsAttribiutes(xmlLayoutNode);
            AddAttribiutesNodes(xmlLayoutNode);
            AddChildrenNodes(xmlLayoutNode);
            return xmlLayoutNode;
        }

        private void AddCommonAttribiutes(XElement xmlLayoutNode)
        {
            // Example: a node whose token has TagValue 5 and no ElementTag gets name="tag:5".
            var xmlNameAttr = new XAttribute("name", ElementTag != null ? ElementTag.Name : $"tag:{BinaryElementToken.TagValue}");
            var xmlPathAttr = new XAttribute("path", Path);

            xmlLayoutNode.Add(xmlNameAttr, xmlPathAttr);
        }

        /// <summary>
        /// Each flag is written as "true" only when it is set; a false flag produces no attribute
        /// at all.
        /// </summary>
        private void AddFlagsAttribiutes(XElement xmlLayoutNode)
        {
            if (Combined)
                xmlLayoutNode.Add(new XAttribute("combined", "true"));
            if (Set)
                xmlLayoutNode.Add(new XAttribute("set", "true"));
            if(LargeCount)
                xmlLayoutNode.Add(new XAttribute("largeCount", "true"));
        }

        private void AddAttribiutesNodes(XElement xmlLayoutNode)
        {
            foreach (var attributeElement in AttributesElements)
            {
                var xmlNameAttr = new XAttribute("name", attributeElement.AttributeTag != null ? attributeElement.AttributeTag.Name : $"tag:{attributeElement.Token.TagValue}");
                // The length attribute is written only when the tag definition is known, since the
                // raw token carries no length.
                var xmlLengthAttr = attributeElement.AttributeTag != null ? new XAttribute("length", attributeElement.AttributeTag.Length) : null;
                var valueElement = new XElement("value");

                if (xmlNameAttr != null)
                    valueElement.Add(xmlNameAttr);
                if(xmlLengthAttr != null)
                    valueElement.Add(xmlLengthAttr);

                xmlLayoutNode.Add(valueElement);
            }
        }

        private void AddChildrenNodes(XElement xmlLayoutNode)
        {
            foreach (var child in Children)
            {
                var layoutAttribute = new XAttribute("layout", child.ElementTag != null ? child.ElementTag.Name : $"tag:{child.BinaryElementToken.TagValue}");
                // The parent's Set flag, not the child's, chooses the reference kind: every child
                // of a set becomes <entry layout="..."/>, otherwise <array layout="..."/>.
                var valueNode = Set ? new XElement("entry") : new XElement("array");
                if (layoutAttribute != null)
                    valueNode.Add(layoutAttribute);
                xmlLayoutNode.Add(valueNode);
            }
        }

        /// <summary>
        /// Orders first by path depth, then segment by segment with string comparison. Example:
        /// "a/b" sorts before "a/b/c" (2 segments against 3), and "a/c" sorts after "a/b" because
        /// "c" compares above "b". Null sorts before any element, and any other type throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            BinaryLayoutElement otherBinaryElement = obj as BinaryLayoutElement;
            if (otherBinaryElement == null)
            {
                throw new Exception("Object is not BinaryLayoutElement");
            }

            var subPathsCurrentElement = Path.Split('/');
            var subPathsComparedElement = otherBinaryElement.Path.Split('/');

            if (subPathsCurrentElement.Length < subPathsComparedElement.Length)
                return -1;
            if (subPathsCurrentElement.Length > subPathsComparedElement.Length)
                return 1;

            for (int i = 0; i < subPathsCurrentElement.Length; i++)
            {
                var res = subPathsCurrentElement[i].CompareTo(subPathsComparedElement[i]);
                if (res != 0)
                    return subPathsCurrentElement[i].CompareTo(subPathsComparedElement[i]);
            }

            return 0;
        }
    }
}
