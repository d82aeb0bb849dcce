/*
 * Boolean AND operator: it checks for two operands of one type, unboxes both values as bool and
 * wraps the result in a Boolean operand.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators {
    /// <summary>
    /// result = first && second
    /// </summary>
    public class OperatorAnd : IOperator {
        public OperatorType Type {
            get { return OperatorType.OperatorAnd; }
        }

        public string NodeName {
            get { return "operatorAnd"; }
        }

        public int OperandsCount {
            get { return 2; }
        }

        public IOperand Evaluate(params IOperand[] operands) {
            OperandsUtil.CheckOperands(operands, OperandsCount, typeof(OperatorAnd));

            // && short-circuits, so the second value is not cast when the first is false; a Value
            // not boxed as bool throws InvalidCastException.
            return new Operand(OperandType.Boolean, (bool)operands[0].Value && (bool)operands[1].Value);
        }
    }
}
