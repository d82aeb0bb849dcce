/*
 * Makes an operator from an XmlReader.
 */
using System.Xml;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies
{
    public interface IOperatorFactory
    {
        IOperator Create(XmlReader xmlReader);
    }
}
