/*
 * How an output reacts: NormallyClosed is 0 and NormallyOpened is 1.
 */
namespace lanleLor.Fca.Model.Configuration
{
    public enum ReactionOfOutput
    {
        NormallyClosed = 0, 
        NormallyOpened
    }
}
