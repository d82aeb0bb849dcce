namespace lanleLor.Talmevio.Events
{
    /// <summary>
    /// The set point the device has calculated for a channel, as its first data byte.
    /// </summary>
    public class CurrentCalculatedSetPointReadEventArgs : DataReceivedEventArgsBase
    {
        public byte Value { get; }

        public CurrentCalculatedSetPointReadEventArgs(byte channel, byte[] rawData) : base(channel)
        {
            Value = rawData[0];
        }
    }
}
