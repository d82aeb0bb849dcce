/*
 * Whether a fan stage is given as a percentage or a step.
 */
namespace Extension.Lorvivia.Model
{
    public enum FanStageControlMode
    {
        Percent = 0,
        Step = 1
    }
}
