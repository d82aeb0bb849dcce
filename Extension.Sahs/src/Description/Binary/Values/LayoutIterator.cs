/*
 * Walks a value byte stream in step with a layout tree built earlier, starting from the first
 * element whose tag is named "description". For each element it fires the element callback, then
 * reads and reports each attribute value, then reads child counts to decide how often to descend.
 * Down and up callbacks wrap each descent. Reads are strictly sequential, so layout order must
 * match byte order exactly. CheckActions verifies only the attribute and element callbacks;
 * SetXmlManipulatingActions must also be called before any child is reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Extension.Elvotix.Description.Binary.Layout;
using Extension.Elvotix.Description.Binary.Models;
using Extension.Elvotix.Description.Binary.Values.Tokens;
using Extension.Elvotix.Description.Binary.Iterator.Utils;

namespace Extension.Elvotix.Description.Binary.Values
{
    public class LayoutIterator : ILayoutIterator
    {
        private Action<AttributeElement, ValueToken> _onAttribiuteAction;
        private Action<BinaryLayoutElement> _onElementAction;
        private Action _onDownAction;
        private Action _onUpAction;

        public void IterateLayouts(Stream valuesStream, IEnumerable<BinaryLayoutElement> binaryLayouts)
        {
            this.CheckActions();
            // Disposing the ValuesIterator at the end of this block also disposes the values
            // stream.
            using(var valuesIterator = new ValuesIterator())
            {
                valuesIterator.SetStream(valuesStream);
                var description = binaryLayouts
                    .FirstOrDefault(x => x.ElementTag != null && x.ElementTag.Name == "description");

                // Without a description element nothing is read and no callback fires.
                if(description == null)
                {
                    return;
                }

                this.IterateLayout(description, valuesIterator);
            }         
        }


        private void IterateLayout(BinaryLayoutElement binaryLayoutElement, ValuesIterator valuesIterator)
        {
            //onElement
            this._onElementAction(binaryLayoutElement);
   
            foreach (var element in binaryLayoutElement.AttributesElements)
            {
                var value = ReadAttribiuteValue(element, valuesIterator);
                //attribiute
                this._onAttribiuteAction(element, value);  
            }

            // A combined element steps the stream back one byte after its attributes, so the next
            // read starts on the last attribute byte again; for example, position 3 becomes 2.
            if(binaryLayoutElement.Combined)
            {
                valuesIterator.BackToPreviousPosition();      
            }

            // A set reads one count, then reads a two-byte tag before each child to choose which
            // declared child layout applies.
            if(binaryLayoutElement.Set)
            {
                //set, child must be same
                var childCount = ReadChildCount(binaryLayoutElement, valuesIterator);
                // With a count of 3 and children A and B, the loop reads a tag and recurses three
                // times, and each pass can pick either child.
                for (int i = 0; i < childCount; i++)
                {
                    var childBinaryLayoutElement = GetChildLayout(binaryLayoutElement, valuesIterator);;
                    if(childBinaryLayoutElement == null)
                    {
                        throw new InvalidDataException("Child tag does not match any declared child of the set");
                    }

                    //down
                    _onDownAction();
                    //recursion call
                    this.IterateLayout(childBinaryLayoutElement, valuesIterator); 
                    //up
                    _onUpAction();
                }
            } else
            {
                //sequence, childs are diffrence
                foreach (var childBinaryLayoutElement in binaryLayoutElement.Children)
                {
                    // A sequence reads a separate count before each declared child, in declared
                    // order, and repeats that child that many times.
                    var childCount = this.ReadChildCount(binaryLayoutElement, valuesIterator);

                    //if combined, must be child count 1
                    if(childBinaryLayoutElement.Combined)
                    {
                        // The count bytes are still consumed even for a combined child, but it
                        // runs exactly once; a count of 0 still gives one pass.
                        childCount = 1;
                    }

                    // A count of zero skips this child along with its down and up callbacks.
                    if(childCount > 0)
                    {
                        // Here one down/up pair wraps all repetitions of a child, while in the set
                        // branch each child gets its own pair.
                        this._onDownAction();
                        while(childCount > 0)
                        {
                            childCount--;
                            this.IterateLayout(childBinaryLayoutElement, valuesIterator);
                        }             
                        this._onUpAction();
                    }
                }
            }
        }

        public void SetOnAttribiuteAction(Action<AttributeElement, ValueToken> onAttribiuteAction)
        {
            if(onAttribiuteAction == null)
            {
                throw new ArgumentNullException("onAttribiuteAction cannot be null");
            }
            this._onAttribiuteAction = onAttribiuteAction;
        }

        public void SetOnElementAction(Action<BinaryLayoutElement> onElementAction)
        {
            if(onElementAction == null)
            {
                throw new ArgumentNullException("onElementAction cannot be null");
            }
            this._onElementAction = onElementAction;
        }

        public void SetXmlManipulatingActions(Action onDown, Action onUp)
        {
            if(onUp == null)
            {
                throw new ArgumentNullException("onUp cannot be null");
            }
            if(onDown == null)
            {
                throw new ArgumentNullException("onDown cannot be null");
            }
            this._onUpAction = onUp;
            this._onDownAction = onDown;
        }

        private void CheckActions()
        {
            if(this._onAttribiuteAction == null)
            {
                throw new ArgumentNullException("onAttribiuteAction are not setted");
            }
            if(this._onElementAction == null)
            {
                throw new ArgumentNullException("onElementAction are not setted");
            }
        }

        /// <summary>
        /// If fewer bytes remain than requested, nothing is read, and the token from the previous
        /// read, or null before any read, is returned.
        /// </summary>
        private ValueToken ReadToken(int length, ValuesIterator valueIterator)
        {
            valueIterator.SetRequestedBytesCount(length);
            valueIterator.ToNext();
            return valueIterator.Current() as ValueToken;
        }

        private ValueToken ReadAttribiuteValue(AttributeElement element, ValuesIterator valuesIterator)
        {
            // The length is hexadecimal, so "0A" reads 10 bytes and "10" reads 16.
            var length = Convert.ToInt32(element.AttributeTag.Length, 16);
            return this.ReadToken(length, valuesIterator);
        }

        private int ReadChildCount(BinaryLayoutElement binaryLayoutElement, ValuesIterator valuesIterator)
        {
            // LargeCount selects a two-byte big-endian count, otherwise one byte; for example,
            // 0x01 0x00 gives 256.
            var token = this.ReadToken(binaryLayoutElement.LargeCount ? 2 : 1, valuesIterator);
            return BinaryOperationUtil.CalculateChildCount(token.Value);
        }

        private BinaryLayoutElement GetChildLayout(BinaryLayoutElement binaryLayoutElement, ValuesIterator valuesIterator)
        {
            var token = this.ReadToken(2, valuesIterator);
            var elementTag = BinaryOperationUtil.CalculateTagId(token.Value);
            // The tag read is compared with each declared child's element token value; the first
            // match wins, and no match gives null.
            return binaryLayoutElement.Children.FirstOrDefault(x => x.BinaryElementToken.TagValue == elementTag);
        }
    }
}
