/*
 * Two-valued input state; Open is 0 and the default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum InputState
    {
        Open,
        Closed
    }
}
