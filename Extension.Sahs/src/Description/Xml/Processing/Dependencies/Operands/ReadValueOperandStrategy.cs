/*
 * Reads a literal operand: the node name maps to an operand type, and OperandsUtil parses the
 * value attribute for that type. Node names that lack "operand" or contain "Parameter" give null
 * instead.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;
using System.Xml;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands
{
	public class ReadValueOperandStrategy : IReadOperandStrategy
	{
		public IOperand ReadFromXml(XmlReader xmlReader)
		{
			if (string.IsNullOrWhiteSpace(xmlReader.Name) || !xmlReader.Name.Contains("operand") || xmlReader.Name.Contains("Parameter"))
				return null;
			return new Operand
			{
				NodeName = xmlReader.Name,
				Type = DependencyObjectMapper.MapOperandName(xmlReader.Name),
				Value = OperandsUtil.ParseValue(DependencyObjectMapper.MapOperandName(xmlReader.Name), xmlReader.GetAttribute("value"))
			};
		}
	}
}
