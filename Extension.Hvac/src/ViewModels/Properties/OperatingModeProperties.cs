/*
 * Exposes the operating mode of one HVAC channel to a view. It provides one on/off flag per mode,
 * the subset of modes the channel's setpoint configuration allows, and commands that send a mode
 * change or a reset to the device for that channel. The mode itself is pushed in through
 * OperatingMode, whose setter recomputes all four flags.
 */
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using System.Linq;
using System.Windows.Input;

namespace Extension.Hvac.ViewModels.Properties
{
    public class OperatingModeProperties : NotifyPropertyChanged
    {
        #region Fields

        private bool _isComfortTurnedOn;
        private bool _isStandbyTurnedOn;
        private bool _isEconomyTurnedOn;
        private bool _isProtectionTurnedOn;

        private OperatingMode _operatingMode;

        #endregion Fields

        /// <summary>
        /// channel indexes the device's channel configurations from zero and is captured by both
        /// commands, so each command always targets the channel given here.
        /// </summary>
        public OperatingModeProperties(byte channel, IHvacDevice device)
        {
            Channel = channel;
            SwitchOperatingMode = new DelegateBasedCommand<OperatingMode>((mode) =>
           {
               device.SetOperatingMode(channel, mode);
           });

            ResetOperatingMode = new DelegateBasedCommand(() =>
            {
                device.ResetOperatingMode(channel);
            });
            var channelConfiguration = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel);

            // Only two values narrow the selection. ComfortStandbyProtection turns off Economy,
            // and ComfortProtection turns off Economy and Standby; any other value leaves all four
            // modes enabled. The enabled flags are get-only, so they are fixed once construction
            // ends.
            switch (channelConfiguration.ParaSetPointConfiguration.EnabledOperatingModes)
            {
                case EnabledOperatingModes.ComfortStandbyProtection:
                    EconomyEnabled = false;
                    break;
                case EnabledOperatingModes.ComfortProtection:
                    EconomyEnabled = false;
                    StandbyEnabled = false;
                    break;
            }
        }

        #region Properties

        public ICommand SwitchOperatingMode { get; }
        public ICommand ResetOperatingMode { get; }
        public byte Channel { get;  }

        /// <summary>
        /// Exactly one flag becomes true for Comfort, Protection, Standby or Economy, and any other
        /// mode value sets all four to false. Each flag raises its own notification before the
        /// mode's.
        /// </summary>
        public OperatingMode OperatingMode
        {
            get => _operatingMode;
            protected internal set
            {
                _operatingMode = value;
                IsComfortTurnedOn = value == OperatingMode.Comfort;
                IsProtectionTurnedOn = value == OperatingMode.Protection;
                IsStandbyTurnedOn = value == OperatingMode.Standby;
                IsEconomyTurnedOn = value == OperatingMode.Economy;
                OnPropertyChanged();
            }
        }

        public bool IsComfortTurnedOn
        {
            get => _isComfortTurnedOn;

            private set
            {
                _isComfortTurnedOn = value;
                OnPropertyChanged();
            }
        }

        public bool IsStandbyTurnedOn
        {
            get => _isStandbyTurnedOn;

            private set
            {
                _isStandbyTurnedOn = value;
                OnPropertyChanged();
            }
        }

        public bool IsEconomyTurnedOn
        {
            get => _isEconomyTurnedOn;

            private set
            {
                _isEconomyTurnedOn = value;
                OnPropertyChanged();
            }
        }

        public bool IsProtectionTurnedOn
        {
            get => _isProtectionTurnedOn;

            private set
            {
                _isProtectionTurnedOn = value;
                OnPropertyChanged();
            }
        }

        public bool ComfortEnabled { get; } = true;
        public bool StandbyEnabled { get; } = true;
        public bool EconomyEnabled { get; } = true;
        public bool ProtectionEnabled { get; } = true;
        #endregion Properties
    }
}
