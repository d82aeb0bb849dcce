/*
 * The same operations as FunctionLogicMode without None, so each value sits one lower.
 */
namespace Extension.Elvotix.Model
{
    public enum LogicType
    {
        And,
        Or,
        Xor,
        Gate,
        Threshold,
        Bit1Inverter
    }
}
