/*
 * Builds a tree of BinaryLayoutElement nodes from a layout token stream. Each element token
 * creates a node named from the external tag data, and the node becomes a child of the innermost
 * open parent if there is one. Attribute tokens attach to the element created most recently.
 * Instruction tokens open or close a parent on a stack, so the stack always holds the open
 * ancestry used for both parent links and paths. Every node is returned in one flat list ordered
 * by BinaryLayoutElement's own sort.
 */
using System;
using System.Collections.Generic;
using Extension.Elvotix.Description.Binary.Iterator;
using Extension.Elvotix.Description.Binary.Iterator.Layout.Tokens;
using Extension.Elvotix.Description.Binary.Iterator.Utils;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using System.IO;
using System.Linq;
using Extension.Elvotix.Description.Binary.Models;
using Extension.Elvotix.Description.Binary.XmlGenerators;
using Extension.Elvotix.Description.Utils;

namespace Extension.Elvotix.Description.Binary.Layout.Tokens
{
    public class BinaryLayoutElementsGenerator : IBinaryLayoutElementsGenerator
    {
        private readonly IExternalDataProvider _externalDataProvider;

        public BinaryLayoutElementsGenerator(IExternalDataProvider externalDataProvider)
        {
            if(externalDataProvider == null)
            {
                throw new ArgumentNullException("externalDataProvider cannot be null");
            }

            _externalDataProvider = externalDataProvider;
        }

        public IEnumerable<IBinarySerializedElementNode> Generate(Stream stream)
        {
            var binaryTokenElementNodes = GenerateBinaryElementTags(stream);

            return binaryTokenElementNodes;
        }

        private IEnumerable<IBinarySerializedElementNode> GenerateBinaryElementTags(Stream stream)
        {
            var binaryElements = new List<BinaryLayoutElement>();
            // Disposing the iterator at the end of this block also disposes the input stream.
            using(IBinaryIterator iterator = new LayoutIterator())
            {
                iterator.SetStream(stream);
                // Holds the last element token seen; attributes and opening instructions apply to
                // it, not to the stack top. If an attribute or instruction comes before any
                // element, it meets null and the build fails.
                BinaryLayoutElement currentElement = null;
                var layoutStack = new Stack<BinaryLayoutElement>();
 
                while (iterator.IsNext())
                {
                    iterator.ToNext();
                     // Anything that is not an ILayoutToken, null included, is rejected here.
                     var currentToken = iterator.Current() as ILayoutToken;
                    if(currentToken == null)
                        throw new ArgumentException("Incorrect token type. It must be ILayoutToken");

                    switch (currentToken.Type)
                    {
                        case TagType.Attribiute:
                            HandleAttribiuteToken(currentToken as AttributeToken, currentElement);
                            break;

                        case TagType.Element:
                            // Every element joins the flat list, whether it became a child or a
                            // root.
                            currentElement = HandleElementToken(currentToken as ElementToken, layoutStack);
                            binaryElements.Add(currentElement);
                            break;

                        case TagType.Instruction:
                            HandleInstructionToken(currentToken as InstructionToken, currentElement, layoutStack);
                            break;

                        default:
                            throw new ArgumentException("Unknown layout token type");
                    }
                }
            }

            //sort according to the path
            binaryElements.Sort();

            return binaryElements;
        }

        private void HandleInstructionToken(InstructionToken currentToken, BinaryLayoutElement currentNode, Stack<BinaryLayoutElement> layoutStack)
        {
            int instructionId = currentToken.TagValue;
            // 0xFF00 closes the innermost open parent, so later elements attach to the next outer
            // one. Popping an empty stack makes Stack throw InvalidOperationException.
            if (instructionId == 0xFF00)
            {
                layoutStack.Pop();
                return;
            }

            // Any other word must carry the INSTRUCTION bit together with the child-sequence or
            // child-set bit. Such a word pushes the current element, making it the parent of the
            // element tokens that follow.
            if (BinaryOperationUtil.BinaryAnd(instructionId, InstructionBits.INSTRUCTION) > 0 && (BinaryOperationUtil.BinaryAnd(instructionId, InstructionBits.INSTRUCTION_CHILD_SEQUENCE) > 0 || BinaryOperationUtil.BinaryAnd(instructionId, InstructionBits.INSTRUCTION_CHILD_SET) > 0))
            {
                layoutStack.Push(currentNode);

                // The Combined, LargeCount and Set flags stored here decide later how the values
                // LayoutIterator reads counts, picks children and rewinds.
                if (BinaryOperationUtil.BinaryAnd(instructionId, InstructionBits.INSTRUCTION_COMBINED) > 0)
                    currentNode.Combined = true;

                if (BinaryOperationUtil.BinaryAnd(instructionId, InstructionBits.INSTRUCTION_LARGE_COUNT) > 0)
                    currentNode.LargeCount = true;

                if (BinaryOperationUtil.BinaryAnd(instructionId, InstructionBits.INSTRUCTION_CHILD_SET) > 0)
                    currentNode.Set = true;
                return;
            }

            // Any other instruction word, such as one without those bits, stops the whole build.
            throw new ArgumentException(string.Format("invalid instuction id ${0}", instructionId));
        }

        private BinaryLayoutElement HandleElementToken(ElementToken token, Stack<BinaryLayoutElement> layoutStack)
        {
            if (token == null)
                throw new ArgumentException("ElementToken can't be null");
            if (layoutStack == null)
                throw new ArgumentException("Stack<BinaryLayoutElement> can't be null");

            // ElementTag is null when the token's id is not in the tag data; the node is still
            // created, and its name counts as empty in paths.
            var binaryLayoutElement = new BinaryLayoutElement(token, ReadElementTag(token));
            CalculateElementPath(binaryLayoutElement, layoutStack);
            // With an empty stack the element has no parent and is a root.
            if (layoutStack.Count > 0)
                layoutStack.Peek().Children.Add(binaryLayoutElement);
            return binaryLayoutElement;
        }

        private void CalculateElementPath(BinaryLayoutElement binaryLayoutElement, Stack<BinaryLayoutElement> layoutStack)
        {
            string tagName = binaryLayoutElement.ElementTag != null ? binaryLayoutElement.ElementTag.Name : string.Empty;
            // Stack enumerates from the top, so Reverse gives root-first order. For example, with
            // "description" at the bottom, "group" on top and a new element "item", the path is
            // "description/group/item".
            string pathPrefix = string.Join("/", layoutStack.Reverse().Select(x => x.ElementTag != null ? x.ElementTag.Name : string.Empty));
            // With no open ancestors the path is just the tag name, without a leading slash.
            binaryLayoutElement.Path = string.IsNullOrWhiteSpace(pathPrefix) ? tagName : pathPrefix + "/" + tagName;
        }

        private ElementTag ReadElementTag(ElementToken token)
        {
            var tagInfo = _externalDataProvider.ProvideBinaryTagInfo();
            // Each XML id is parsed as hexadecimal and compared with the token's big-endian value.
            // The first match wins, and no match gives null.
            return tagInfo.ElementTags.FirstOrDefault(x => BinaryOperationUtil.CalculateTagId(x.Id) == token.TagValue);
        }

        private void HandleAttribiuteToken(AttributeToken token, BinaryLayoutElement element)
        {
            if (token == null)
                throw new ArgumentException("AttributeToken can't be null");
            if (element == null)
                throw new ArgumentException("BinaryLayoutElement can't be null");
            var tagInfo = _externalDataProvider.ProvideBinaryTagInfo();
            // The new attribute keeps its token, its owning element and the tag data; the tag data
            // is requested again for every attribute token.
            element.AttributesElements.Add(new AttributeElement(token, element, tagInfo));
        }
    }
}
