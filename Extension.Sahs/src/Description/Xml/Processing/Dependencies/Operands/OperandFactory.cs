/*
 * Builds an operand from the XML node under the reader. Names containing "Parameter" become
 * references to a parameter index and other names become literal values; the type-and-value
 * overload wraps known data directly.
 */
using System.Xml;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands
{
    public class OperandFactory : IOperandFactory
    {
        public IOperand Create(XmlReader xmlReader)
        {
            IReadOperandStrategy strategy = IsReferencedOperand(xmlReader) ? (IReadOperandStrategy) new ReadReferencedOperandStrategy() : 
				new ReadValueOperandStrategy();
            return strategy.ReadFromXml(xmlReader);
        }

		private bool IsReferencedOperand(XmlReader xmlReader)
		{
			return xmlReader.Name.Contains("Parameter");
		}

		public IOperand Create(OperandType type, object value)
        {
            return new Operand(type, value);
        }
    }
}
