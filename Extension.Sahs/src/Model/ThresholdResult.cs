/*
 * NoReaction is 0, so it is the default result.
 */
namespace Extension.Elvotix.Model
{
    public enum ThresholdResult
    {
        NoReaction,
        On,
        Off
    }
}
