/*
 * One way of reading an operand from an XmlReader.
 */
using System.Xml;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands
{
    public interface IReadOperandStrategy
    {
        IOperand ReadFromXml(XmlReader xmlReader);
    }
}
