/*
 * Comparisons of numbers against limits.
 */
namespace lanleLor.Utils
{
    public static class NumberUtils
    {
        /// <summary>
        /// True while the value stays below the limit by more than the margin: 46 is below 50 with
        /// a margin of 3, 47 is not.
        /// </summary>
        public static bool IsBelow(this int value, int limit, int margin)
        {
            return value < limit - margin;
        }
    }
}
