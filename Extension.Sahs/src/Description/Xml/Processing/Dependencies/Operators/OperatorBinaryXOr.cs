/*
 * Bitwise exclusive OR of two integer operands, keeping the type of the first: a bit is set where
 * exactly one input has it set. Both boxed values are unboxed as the integer type that the first
 * operand's type selects.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators
{
	public class OperatorBinaryXOr : IOperator
	{
		public OperatorType Type { get { return OperatorType.OperatorBinaryXOr; } }
		public string NodeName { get { return "operatorBinaryXOr"; } }
		public int OperandsCount { get { return 2; } }

		public IOperand Evaluate(params IOperand[] operands)
		{
			OperandsUtil.CheckOperands(operands, OperandsCount, typeof(OperatorBinaryXOr));

			// The second operand's Type is never read. Its value must be boxed as the same C# type
			// as the first's, or the unboxing cast throws InvalidCastException.
			OperandType operandType = operands[0].Type;
			return CalculateResult(operandType, operands[0], operands[1]);
		}

		private IOperand CalculateResult(OperandType type, IOperand first, IOperand second)
		{
			// Types without a case, including every Float16 type and Boolean, return null rather
			// than an operand.
			switch (type)
			{
				case OperandType.OperandChannelParameterValueSigned:
					return new Operand(OperandType.OperandChannelParameterValueSigned, (long)first.Value ^ (long)second.Value);
				case OperandType.OperandChannelParameterValueUnsigned:
					// XOR of a value with itself gives 0, e.g. ulong 6 ^ 6, so equal inputs always
					// produce a zero operand.
					return new Operand(OperandType.OperandChannelParameterValueUnsigned, (ulong)first.Value ^ (ulong)second.Value);
				case OperandType.OperandDeviceParameterValueSigned:
					return new Operand(OperandType.OperandDeviceParameterValueSigned, (long)first.Value ^ (long)second.Value);
				case OperandType.OperandDeviceParameterValueUnsigned:
					return new Operand(OperandType.OperandDeviceParameterValueUnsigned, (ulong)first.Value ^ (ulong)second.Value);
				case OperandType.OperandParameterValueSigned:
					return new Operand(OperandType.OperandParameterValueSigned, (long)first.Value ^ (long)second.Value);
				case OperandType.OperandParameterValueUnsigned:
					return new Operand(OperandType.OperandParameterValueUnsigned, (ulong)first.Value ^ (ulong)second.Value);
				case OperandType.OperandSignedByte:
					return new Operand(OperandType.OperandSignedByte, (sbyte)((sbyte)first.Value ^ (sbyte)second.Value));
				case OperandType.OperandSignedLong:
					return new Operand(OperandType.OperandSignedLong, (long)first.Value ^ (long)second.Value);
				case OperandType.OperandSignedShort:
					return new Operand(OperandType.OperandSignedShort, (short)((short)first.Value ^ (short)second.Value));
				case OperandType.OperandUnsignedByte:
					// The ^ on bytes yields int, so the cast back keeps a byte boxed; e.g. 0xF0 ^
					// 0xFF gives 0x0F. The sbyte, short and ushort cases do the same.
					return new Operand(OperandType.OperandUnsignedByte, (byte)((byte)first.Value ^ (byte)second.Value));
				case OperandType.OperandUnsignedLong:
					return new Operand(OperandType.OperandUnsignedLong, (ulong)first.Value ^ (ulong)second.Value);
				case OperandType.OperandUnsignedShort:
					return new Operand(OperandType.OperandUnsignedShort, (ushort)((ushort)first.Value ^ (ushort)second.Value));
				default:
					return null;
			}
		}
	}
}
