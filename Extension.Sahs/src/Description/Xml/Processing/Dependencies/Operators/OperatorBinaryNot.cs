/*
 * Bitwise complement operator over a single integer operand. Evaluate checks for exactly one
 * operand via OperandsUtil. CalculateResult then unboxes the value at the width given by its
 * operand type, inverts every bit and returns a new operand of that same type.
 */
using System;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators {
    public class OperatorBinaryNot : IOperator {

        public OperatorType Type {
            get { return OperatorType.OperatorBinaryNot; }
        }

        public string NodeName {
            get { return "operatorBinaryNot"; }
        }

        public int OperandsCount {
            get { return 1; }
        }

        public IOperand Evaluate(params IOperand[] operands) {
            OperandsUtil.CheckOperands(operands, OperandsCount, typeof(OperatorBinaryNot));
            // With a count of one, CheckOperands only confirms that the array holds a single
            // element; the type read here drives the switch.
            var type = operands[0].Type;

            return CalculateResult(type, operands[0]);
        }

        /// <summary>
        /// Each case unboxes with the exact type ParseValue produces for that operand type; a value
        /// boxed as a different type throws InvalidCastException.
        /// </summary>
        private IOperand CalculateResult(OperandType type, IOperand first) {
            switch (type) {
                case OperandType.OperandChannelParameterValueSigned: {
                        return new Operand(OperandType.OperandChannelParameterValueSigned, ~(long)first.Value);
                    }
                case OperandType.OperandChannelParameterValueUnsigned: {
                        return new Operand(OperandType.OperandChannelParameterValueUnsigned, ~(ulong)first.Value);
                    }
                case OperandType.OperandDeviceParameterValueSigned: {
                        return new Operand(OperandType.OperandDeviceParameterValueSigned, ~(long)first.Value);
                    }
                case OperandType.OperandDeviceParameterValueUnsigned: {
                        return new Operand(OperandType.OperandDeviceParameterValueUnsigned, ~(ulong)first.Value);
                    }
                case OperandType.OperandParameterValueSigned: {
                        return new Operand(OperandType.OperandParameterValueSigned, ~(long)first.Value);
                    }
                case OperandType.OperandParameterValueUnsigned: {
                        return new Operand(OperandType.OperandParameterValueUnsigned, ~(ulong)first.Value);
                    }
                case OperandType.OperandSignedByte: {
                        // ~ on sbyte, short, byte and ushort yields an int, so the result is
                        // narrowed back; for example ~(byte)0x0F is int -16, which casts to byte
                        // 0xF0.
                        return new Operand(OperandType.OperandSignedByte, (sbyte)~(sbyte)first.Value);
                    }
                case OperandType.OperandSignedLong: {
                        return new Operand(OperandType.OperandSignedLong, ~(long)first.Value);
                    }
                case OperandType.OperandSignedShort: {
                        return new Operand(OperandType.OperandSignedShort, (short)~(short)first.Value);
                    }
                case OperandType.OperandUnsignedByte: {
                        return new Operand(OperandType.OperandUnsignedByte, (byte)~(byte)first.Value);
                    }
                case OperandType.OperandUnsignedLong: {
                        // For 64-bit types no cast is needed, because ~ keeps the width: ~0UL
                        // gives ulong.MaxValue and ~0L gives -1.
                        return new Operand(OperandType.OperandUnsignedLong, ~(ulong)first.Value);
                    }
                case OperandType.OperandUnsignedShort: {
                        return new Operand(OperandType.OperandUnsignedShort, (ushort)~(ushort)first.Value);
                    }
                // Float types and anything unlisted return null, so callers get no operand rather
                // than an exception.
                default:
                    return null;
            }
        }
    }
}
