/*
 * Fan stages numbered 0 to 3, so each member's value equals its stage number.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum FanStage
    {
        Stage0,

        Stage1,

        Stage2,

        Stage3
    }
}
