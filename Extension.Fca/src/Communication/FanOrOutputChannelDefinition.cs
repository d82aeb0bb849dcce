/*
 * Channel roles for a fan-or-output slot: Unused (0), Actuator (1) or Fan (2).
 */
namespace lanleLor.Fca.Communication
{

    public enum FanOrOutputChannelDefinition
    {
        Unused,
        Actuator,
        Fan,
    }
}
