namespace Extension.DALI.Model.Configuration
{
    public sealed class SlaveConfiguration : ConfigurationBase
    {
        public SlaveMode SlaveModeConfiguration { get; set; }
        public EmergencyConfiguration EmergencyConfiguration { get; set; }
        public bool EmergencyDeviceDiscovered { get; set; }

        /// <summary>
        /// The emergency features last read for this ballast; null until they are read.
        /// </summary>
        public EmergencyCapabilities EmergencyCapabilities { get; set; }

        /// <summary>
        /// Set when the gateway lists the ballast among those configured in ETS for colour control.
        /// </summary>
        public bool ColorControlEnabledInEts { get; set; }

        public SlaveTypeConfiguration SlaveTypeConfiguration { get; set; }

        /// <summary>
        /// True when the configuration came from the gateway, false for the placeholder of an output.
        /// </summary>
        public bool ConfigurationRead { get; }

        public SlaveConfiguration(byte channel, byte itemIndex, byte configurationByte)
            : base(channel, itemIndex, configurationByte)
        {
            ConfigurationRead = true;
        }

        internal SlaveConfiguration(byte channel, byte itemIndex) : base(channel, itemIndex, 0)
        {
        }

        public override string ToString()
        {
            return
                $"{Index} AdditionalFunction: {AdditionalFunction}, ForceLockEnabled: {ForceLockEnabled}, EmergencyConfiguration: {EmergencyConfiguration}";
        }
    }
}
