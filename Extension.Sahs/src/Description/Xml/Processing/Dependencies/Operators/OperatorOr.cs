/*
 * Logical OR of two operands whose values must be boxed bool; their Type is not read. Since ||
 * short-circuits, the second value is not unboxed when the first is true, and the result is a new
 * Boolean operand.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators
{
	public class OperatorOr : IOperator
	{
		public OperatorType Type { get { return OperatorType.OperatorOr; } }

		public string NodeName { get { return "operatorOr"; } }

		public int OperandsCount { get { return 2; } }

		public IOperand Evaluate(params IOperand[] operands)
		{
			OperandsUtil.CheckOperands(operands, OperandsCount, typeof(OperatorOr));
			IOperand first = operands[0];
			IOperand second = operands[1];
			return new Operand(OperandType.Boolean, (bool)first.Value || (bool)second.Value);
		}
	}
}
