/*
 * Tests whether the first operand is greater than the second and returns the answer as a new
 * Boolean operand. The first operand's type picks the cast for both values: float for Float16
 * types, long or ulong for parameter values, and the exact width for fixed-size types.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators
{
    public class OperatorGreaterThan : IOperator
    {
		public OperatorType Type { get { return OperatorType.OperatorGreaterThan; } }

		public string NodeName { get { return "operatorGreaterThan"; } }

		public int OperandsCount { get { return 2; } }

		/// <summary>
		/// Explicit interface implementation, reachable only through an IOperator reference.
		/// </summary>
		IOperand IOperator.Evaluate(params IOperand[] operands)
		{
			OperandsUtil.CheckOperands(operands, OperandsCount, typeof(OperatorGreaterThan));
			// Operands come in push order, so postfix a b operatorGreaterThan tests a > b.
			OperandType operandType = operands[0].Type;
			return new Operand(OperandType.Boolean, CalculateResult(operandType, operands[0], operands[1]));
		}

		private bool CalculateResult(OperandType type, IOperand first, IOperand second)
		{
			switch (type)
			{
				case OperandType.OperandChannelParameterValueFloat16:
					// Float16 values compare as float, and any comparison involving NaN is false.
					return (float)first.Value > (float)second.Value;
				case OperandType.OperandChannelParameterValueSigned:
					return (long)first.Value > (long)second.Value;
				case OperandType.OperandChannelParameterValueUnsigned:
					// As ulong, 0xFFFFFFFFFFFFFFFF is greater than 1; the same bits read as long
					// would be -1 and therefore smaller.
					return (ulong)first.Value > (ulong)second.Value;
				case OperandType.OperandDeviceParameterValueFloat16:
					return (float)first.Value > (float)second.Value;
				case OperandType.OperandDeviceParameterValueSigned:
					return (long)first.Value > (long)second.Value;
				case OperandType.OperandDeviceParameterValueUnsigned:
					return (ulong)first.Value > (ulong)second.Value;
				case OperandType.OperandFloat16:
					return (float)first.Value > (float)second.Value;
				case OperandType.OperandParameterValueFloat16:
					return (float)first.Value > (float)second.Value;
				case OperandType.OperandParameterValueSigned:
					return (long)first.Value > (long)second.Value;
				case OperandType.OperandParameterValueUnsigned:
					return (ulong)first.Value > (ulong)second.Value;
				case OperandType.OperandSignedByte:
					return (sbyte)first.Value > (sbyte)second.Value;
				case OperandType.OperandSignedLong:
					return (long)first.Value > (long)second.Value;
				case OperandType.OperandSignedShort:
					return (short)first.Value > (short)second.Value;
				case OperandType.OperandUnsignedByte:
					return (byte)first.Value > (byte)second.Value;
				case OperandType.OperandUnsignedLong:
					return (ulong)first.Value > (ulong)second.Value;
				case OperandType.OperandUnsignedShort:
					return (ushort)first.Value > (ushort)second.Value;
				// Boolean and every other unlisted type give false instead of throwing.
				default:
					return false;
			}
		}
	}
}
