using System;

namespace Extension.DALI.Model.Configuration
{
    public abstract class ConfigurationBase
    {
        public byte Channel { get; protected set; }
        public byte Index { get; protected set; }

        /// <summary>
        /// Colour control of the item; null until the gateway has reported it.
        /// </summary>
        public ColorConfig ColorConfig { get; set; }

        public AdditionalFunction AdditionalFunction { get; protected set; }

        public bool BasisBrightnessEnabled { get; protected set; }

        public bool ForceLockEnabled { get; protected set; }

        public bool BurnInEnabled { get; protected set; }

        public string Name { get; set; }

        public bool NameReadIsScheduled { get; set; }

        /// <summary>
        /// Set when the gateway lists the item among those enabled in ETS; an output keeps it when it takes
        /// a configuration read again.
        /// </summary>
        public bool IsEnabled { get; set; }

        protected ConfigurationBase(byte channel, byte itemIndex, byte configurationByte)
        {
            Channel = channel;
            Index = itemIndex;

            int additionalFunction = configurationByte & 15;
            BasisBrightnessEnabled = (configurationByte & (0x10)) == 0x10;
            ForceLockEnabled = (configurationByte & (0x20)) == 0x20;
            BurnInEnabled = (configurationByte & (0x40)) == 0x40;

            if (!Enum.IsDefined(typeof (AdditionalFunction), additionalFunction))
            {
                Console.WriteLine(string.Format("Value {0} is not allowed for additional function on ch: {1}, dev: {2}",
                    additionalFunction,
                    channel, Index));
            }

            AdditionalFunction = (AdditionalFunction) additionalFunction;
        }
    }
}
