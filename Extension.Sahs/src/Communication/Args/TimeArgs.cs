/*
 * Extends the decoded response header with a public, writable Time value.
 */
using Extension.Elvotix.Utils;

namespace Extension.Elvotix.Communication.Args
{
    public class TimeArgs : BaseEventArgs
    {
        public ushort Time;

        public TimeArgs(byte[] rawData) : base(rawData)
        {

        }
    }
}
