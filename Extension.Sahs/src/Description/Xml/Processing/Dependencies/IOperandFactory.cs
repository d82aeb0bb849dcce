/*
 * Makes operands either from an XmlReader or from a type and a value.
 */
using System.Xml;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies
{
    public interface IOperandFactory
    {
        IOperand Create(XmlReader xmlReader);

        IOperand Create(OperandType type, object value);
    }
}
