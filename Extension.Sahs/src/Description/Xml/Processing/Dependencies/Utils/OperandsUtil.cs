/*
 * Validation and value parsing shared by the dependency operators. CheckOperands enforces an exact
 * operand count and, for IOperand arrays, a single shared operand type. ParseValue turns a text
 * value into the boxed CLR type each OperandType expects.
 */
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using System;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies.Utils {
    public static class OperandsUtil {
        public static void CheckOperands(IOperand[] operands, int expectedCount, Type operatorType) {
            // The Length < 1 test only matters when expectedCount is zero or less: an empty array
            // with expectedCount 0 still throws.
            if (operands == null || operands.Length < 1 || operands.Length != expectedCount) throw new ArgumentException("Invalid operands count for operator " + operatorType.Name);

            // Every operand is compared against the first one's Type, so mixed types such as
            // OperandSignedByte with OperandUnsignedByte are rejected before any unboxing.
            var operandsType = operands[0].Type;
            foreach (var operand in operands) {
                if (operand.Type != operandsType) {
                    throw new ArgumentException("Incorect Operand Types. Operator work for same operands");
                }
            }
        }

        /// <summary>
        /// This Boolean overload checks the count only, because bool values carry no operand type
        /// to compare.
        /// </summary>
        public static void CheckOperands(bool[] operands, int expectedCount, Type operatorType) {
            if (operands == null || operands.Length < 1 || operands.Length != expectedCount) throw new ArgumentException("Invalid operands count for operator " + operatorType.Name);
        }

        public static object ParseValue(OperandType operandType, string valueToParse) {
            switch (operandType) {
                // Float16 kinds are parsed as decimal text with Convert.ToSingle using the current
                // culture and boxed as float, not as a half-precision value.
                case OperandType.OperandChannelParameterValueFloat16: return Convert.ToSingle(valueToParse);//float16
                // Integer kinds are parsed as base-16 text. With fromBase 16, Convert reads the
                // full width as two's complement, so FF gives 255 for OperandUnsignedByte but -1
                // for OperandSignedByte.
                case OperandType.OperandChannelParameterValueSigned: return Convert.ToInt64(valueToParse, 16);
                case OperandType.OperandChannelParameterValueUnsigned: return Convert.ToUInt64(valueToParse, 16);
                case OperandType.OperandDeviceParameterValueFloat16: return Convert.ToSingle(valueToParse);//float16
                case OperandType.OperandDeviceParameterValueSigned: return Convert.ToInt64(valueToParse, 16);
                case OperandType.OperandDeviceParameterValueUnsigned: return Convert.ToUInt64(valueToParse, 16);
                case OperandType.OperandParameterValueFloat16: return Convert.ToSingle(valueToParse);//float16
                case OperandType.OperandParameterValueSigned: return Convert.ToInt64(valueToParse, 16);
                case OperandType.OperandParameterValueUnsigned: return Convert.ToUInt64(valueToParse, 16);
                case OperandType.OperandFloat16: return Convert.ToSingle(valueToParse);
                case OperandType.OperandSignedByte: return Convert.ToSByte(valueToParse, 16);
                case OperandType.OperandSignedShort: return Convert.ToInt16(valueToParse, 16);
                case OperandType.OperandSignedLong: return Convert.ToInt64(valueToParse, 16);
                case OperandType.OperandUnsignedShort: return Convert.ToUInt16(valueToParse, 16);
                case OperandType.OperandUnsignedLong: return Convert.ToUInt64(valueToParse, 16);
                case OperandType.OperandUnsignedByte: return Convert.ToByte(valueToParse, 16);
            }
            // A type not listed above returns null.
            return null;
        }
    }
}
