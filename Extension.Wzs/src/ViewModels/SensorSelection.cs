/*
 * Four sensor choices: left, center, right and twilight.
 */
namespace lanleLor.Wzs.ViewModels
{
    public enum SensorSelection
    {
        Left,
        Center,
        Right,
        Twilight
    }
}
