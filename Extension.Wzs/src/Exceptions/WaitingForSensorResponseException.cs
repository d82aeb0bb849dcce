/*
 * Exception for a sensor lost during communication; it passes only its message to WzsException, so
 * a handler for WzsException also catches it.
 */
using System;

namespace lanleLor.Wzs.Exceptions
{
    /// <summary>
    /// Exception that is thrown when sensor is lost in communication.
    /// </summary>
    public class WaitingForSensorResponseException : WzsException
    {
        public WaitingForSensorResponseException(String message) : base(message)
        { }
    }
}
