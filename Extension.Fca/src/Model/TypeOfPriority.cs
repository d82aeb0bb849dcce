/*
 * Priority kinds for a channel, from NotActive (0) to a defined valve condition (3).
 */
namespace lanleLor.Fca.Model
{
    public enum TypeOfPriority
    {
        NotActive,
        Locked,
        ForcedValue,
        ValveIsPutIntoDefinedCondition
    }
}
