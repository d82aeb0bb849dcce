namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands
{
	public class Operand : IOperand
	{
		public OperandType Type { get; set; }

		public object Value { get; set; }

		public string NodeName { get; set; }

		/// <summary>
		/// Index of the parameter whose value a referenced operand takes.
		/// </summary>
		public string Index { get; set; }

		public bool IsReferenced => NodeName != null && NodeName.Contains("Parameter");

		public void SetValue(object value)
		{
			Value = value;
		}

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
