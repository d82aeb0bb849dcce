/*
 * Walks a values stream against layout elements and reports through callbacks set by the three
 * setters. There is one callback per element, one per attribute with its ValueToken, and an
 * up/down pair of actions for the XML being built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Extension.Elvotix.Description.Binary.Models;
using Extension.Elvotix.Description.Binary.Values.Tokens;

namespace Extension.Elvotix.Description.Binary.Values
{
    public interface ILayoutIterator
    {
        void IterateLayouts(Stream valuesStream, IEnumerable<BinaryLayoutElement> binaryLayouts);
        void SetOnElementAction(Action<BinaryLayoutElement> onElementAction);
        void SetOnAttribiuteAction(Action<AttributeElement, ValueToken> onAttribiuteAction);
        void SetXmlManipulatingActions(Action onUp, Action onDown);
    }
}
