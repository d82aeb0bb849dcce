namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands
{
	public class Operand : IOperand
	{
		public OperandType Type { get; set; }

		public object Value { get; set; }

		public string NodeName { get; set; }

		public Operand()
		{

		}

		public Operand(OperandType operandType, object value)
		{
			Type = operandType;
			Value = value;
		}
	}
}
