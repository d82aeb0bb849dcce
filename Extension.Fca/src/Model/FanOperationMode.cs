/*
 * Fan operation modes: Changeover is 0 and Step is 1.
 */
namespace lanleLor.Fca.Model
{
    public enum FanOperationMode
    {
        Changeover, Step
    }
}
