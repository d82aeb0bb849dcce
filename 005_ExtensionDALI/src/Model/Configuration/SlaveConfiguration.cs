namespace Extension.DALI.Model.Configuration
{
    public sealed class SlaveConfiguration : ConfigurationBase
    {
        public SlaveMode SlaveModeConfiguration { get; set; }
        public EmergencyConfiguration EmergencyConfiguration { get; set; }
        public bool EmergencyDeviceDiscovered { get; set; }

        public SlaveConfiguration(byte channel, byte itemIndex, byte configurationByte)
            : base(channel, itemIndex, configurationByte)
        {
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
