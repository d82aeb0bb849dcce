namespace Extension.Hvac.Interfaces
{
    /// <summary>
    /// Base interface for all hvac configurations. With this interface every configuration
    /// can be initialized from a raw byte[] array
    /// </summary>
    public interface IHvacConfigurationPart
    {
        /// <summary>
        /// Gets the size of the configuration
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Initializes the configuration from the given data, which should relate to the 
        /// configuration size
        /// </summary>
        /// <param name="device">The device, which this channel should initialized from</param>
        /// <param name="rawData">The raw data, which is bound to the size of this config</param>
        /// <param name="offset">The index where the byte array should be read from</param>
        void Initialize(IHvacDevice device, byte[] rawData, ref int offset);
    }
}
