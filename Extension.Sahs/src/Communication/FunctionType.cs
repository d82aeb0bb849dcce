/* First parameter index read by a function's "read all parameters" requests, by function. */
namespace Extension.Elvotix.Communication
{
    public static class FunctionType
    {
        public const byte SWITCHING_TEMPLATE = 1;
    }
}
