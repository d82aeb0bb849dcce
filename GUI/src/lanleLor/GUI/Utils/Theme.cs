/*
 * The colour themes a user can pick (stored under the "Theme" setting).
 */
namespace lanleLor.GUI.Utils
{
    public enum Theme
    {
        Bright,
        Dark
    }
}
