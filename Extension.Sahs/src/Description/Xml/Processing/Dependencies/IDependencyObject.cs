/*
 * Vocabulary for dependency expressions. OperandType covers parameter references in three scopes
 * (unscoped, device and channel) as unsigned, signed or float16 values, plus literal numbers of
 * long, short and byte size in each signedness, a float16 literal, and Boolean. OperatorType
 * groups comparisons, logical operators and bitwise operators.
 */
namespace Extension.Elvotix.Description.Xml.Processing.Dependencies
{
    public enum OperandType
    {
        OperandParameterValueUnsigned,
        OperandDeviceParameterValueUnsigned,
        OperandChannelParameterValueUnsigned,

        OperandParameterValueSigned,
        OperandDeviceParameterValueSigned,
        OperandChannelParameterValueSigned,

        OperandParameterValueFloat16,
        OperandDeviceParameterValueFloat16,
        OperandChannelParameterValueFloat16,

        OperandUnsignedLong,
        OperandUnsignedShort,
        OperandUnsignedByte,

        OperandSignedLong,
        OperandSignedShort,
        OperandSignedByte,

        OperandFloat16,

        Boolean,
    }

    public enum OperatorType
    {
        OperatorEqual,
        OperatorNotEqual,
        OperatorGreaterThan,
        OperatorLessThan,
        OperatorGreaterThanOrEqual,
        OperatorLessThanOrEqual,

        OperatorAnd,
        OperatorOr,
        OperatorXOr,
        OperatorNot,

        OperatorBinaryAnd,
        OperatorBinaryOr,
        OperatorBinaryXOr,
        OperatorBinaryNot,
    }

    public interface IDependencyObject
    {
        string NodeName { get; }
    }

    public interface IOperator : IDependencyObject
    {
        OperatorType Type { get; }
        int OperandsCount { get; }
        /// <summary>
        /// Takes OperandsCount operands and returns a new IOperand, so the result of one operator
        /// can be passed as an operand to the next.
        /// </summary>
        IOperand Evaluate(params IOperand[] operands);
    }

    public interface IOperand : IDependencyObject
    {
        OperandType Type { get; }
        object Value { get; }
        string Index { get; }
        bool IsReferenced { get; }
        void SetValue(object value);
    }
}
