/*
 * None takes 0, so And is 1 here but 0 in LogicType.
 */
namespace Extension.Elvotix.Model
{
    public enum FunctionLogicMode
    {
        None,
        And,
        Or,
        ExclusiveOr,
        Gate,
        Threshold,
        Bit1Inverter
    }
}
