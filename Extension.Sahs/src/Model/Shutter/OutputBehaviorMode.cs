/*
 * NormallyClosed is 0, so an unset value equals NormallyClosed.
 */
namespace Extension.Elvotix.Model.Shutter
{
    public enum OutputBehaviorMode
    {
        NormallyClosed,
        NormallyOpened
    }
}
