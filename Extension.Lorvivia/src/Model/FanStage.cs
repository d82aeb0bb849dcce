/*
 * Fan stages, with 0 meaning automatic and 1 to 3 rising.
 */
namespace Extension.Lorvivia.Model
{
    public enum FanStage
    {
        Automatic = 0,
        Min = 1,
        Med = 2,
        Max = 3
    }
}
