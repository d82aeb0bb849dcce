/*
 * Holds the shared debounce delay, in milliseconds, for color value sends.
 */
namespace Extension.Dgsx
{
    internal static class Consts
    {
        public static int DebounceTimeInMiliseconds = 500;
    }
}
