/*
 * Base exception of the module; BootDataState throws it for an unexpected boot state.
 */
using System;

namespace lanleLor.Wzs.Exceptions
{
    public class WzsException : Exception
    {
        public WzsException(string  message) : base(message)
        {
        }
    }
}
