/*
 * Integer status codes (default 0, signal 1, error 2) and the names of the two end-position
 * statuses.
 */
namespace lanleLor.Lanvaza
{
    public static class Consts
    {
        public const int DefaultStatus = 0;
        public const int SignalStatus = 1;
        public const int ErrorStatus = 2;

        public const string StatusUpperEndPosition = "UpperEndPosition";

        public const string StatusLowerEndPosition = "LowerEndPosition";
    }
}
