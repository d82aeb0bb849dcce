namespace Extension.LightDevices.Events
{
    using lanleLor.Talmevio.Events;

    using System.Collections.Generic;
    using System.Linq;

    using static System.FormattableString;

    /// <summary>
    /// Emited when set point is read out
    /// </summary>
    public class SetPointReadEventArgs : DataReceivedEventArgsBase
    {
        public byte[] SetPoint { get; }


        /// <summary>
        /// Creates a new instance of the <see cref="SetPointReadEventArgs"/> class
        /// </summary>
        /// <param name="channel">The number of the output</param>
        /// <param name="data">The data bytes</param>
        public SetPointReadEventArgs(byte channel, IEnumerable<byte> data) : base(channel)
        {
            SetPoint = data.ToArray();
        }
    }
}
