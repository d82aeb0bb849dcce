/*
 * Names two logic combinations, AND as 1 and OR as 2, leaving 0 unnamed.
 */
namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public enum LogicFunctionType
    {
        AND = 1,
        OR = 2
    }
}
