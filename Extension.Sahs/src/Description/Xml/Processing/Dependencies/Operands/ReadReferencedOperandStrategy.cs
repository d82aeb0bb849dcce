/*
 * Reads an operand that points to a parameter by its index attribute and holds no value. It
 * returns null unless the node name contains both "operand" and "Parameter", matched
 * case-sensitively.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;
using System.Xml;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands
{
	public class ReadReferencedOperandStrategy : IReadOperandStrategy
	{
		public IOperand ReadFromXml(XmlReader xmlReader)
		{
			if (string.IsNullOrWhiteSpace(xmlReader.Name) || !xmlReader.Name.Contains("operand") || !xmlReader.Name.Contains("Parameter"))
				return null;
			return new Operand
			{
				NodeName = xmlReader.Name,
				Type = DependencyObjectMapper.MapOperandName(xmlReader.Name),
				Index = xmlReader.GetAttribute("index")
			};
		}
	}
}
