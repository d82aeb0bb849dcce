// Stand-in for the KNX Falcon SDK (not served): a KNX interface could not be used.
using System;

namespace Knx.Falcon
{
    public class ConnectorException : Exception
    {
        public ConnectorException(string message, ConnectorErrorCause cause)
            : base(message)
        {
            Cause = cause;
        }

        public ConnectorErrorCause Cause { get; }
    }
}
