/*
 * Evaluates the logical NOT of one operand. Its value is unboxed as bool regardless of its Type,
 * and the inverse is returned in a new Boolean operand; a value not boxed as bool throws
 * InvalidCastException.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators
{
	public class OperatorNot : IOperator
	{
		public OperatorType Type { get { return OperatorType.OperatorNot; } }

		public string NodeName { get { return "operatorNot"; } }

		public int OperandsCount { get { return 1; } }

		public IOperand Evaluate(params IOperand[] operands)
		{
			OperandsUtil.CheckOperands(operands, OperandsCount, typeof(OperatorNot));
			return new Operand(OperandType.Boolean, !(bool)operands[0].Value);
		}
	}
}
