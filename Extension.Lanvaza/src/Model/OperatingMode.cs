/*
 * Channel mode; the overview hides or marks Unknown the values that do not apply to FlapMode.
 */
namespace lanleLor.Lanvaza.Model
{
    public enum OperatingMode
    {
        BlindsMode = 0,
        ShutterMode = 1,
        FlapMode = 2,
        Unused = 3
    }
}
