/*
 * Shows the weather alarms, forced operation and block state of one shutter channel, and sends
 * forced-operation and block commands for it. The constructor builds seven commands and then calls
 * SetStatus. SetStatus reads the channel parameters, or the template parameters when the channel
 * uses the template, plus the security parameters, to choose which indicators are visible. It then
 * asks the shutter service for alarm bytes, and its callback decodes the forced and block states.
 * Update decodes the wind, rain and frost states from a separate byte array. SetReadWriteMode and
 * the forced/block decoding apply the same gating: commands follow IsEnabled, except that
 * forced-operation commands turn off while forced operation is Active and block commands turn off
 * while the lock is Active.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model.Shutter;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using BitUtils = Extension.Elvotix.Utils.BitUtils;

namespace Extension.Elvotix.ViewModels.Shutter
{
    public class WeatherSafetyAlarmsViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Selects the channel in every service call this class makes.
        /// </summary>
        private readonly ushort _channelIndex;
        private readonly IShutterService _shutterService;
        private readonly IShutterTemplateService _shutterTemplateService;
        private readonly ISecurityService _securityService;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Set in SetStatus and passed with every forced-operation request; it keeps its default
        /// when the weather safety function is off, because SetStatus returns before assigning it.
        /// </summary>
        private ForcedOperationMode _forcedOperationMode;

        /// <summary>
        /// Master visibility for the whole section; while it is Collapsed, Update leaves all alarm
        /// states untouched.
        /// </summary>
        private Visibility _weatherSafetyAlarmsVisibility;

        /// <summary>
        /// Wind, rain and frost states come from Update; forced operation and lock states come from
        /// SetForcedAndBlockStatus.
        /// </summary>
        private Status _windAlarm1;
        private Status _windAlarm2;
        private Status _windAlarm3;
        private Status _rainAlarm;
        private Status _frostAlarm;
        private Status _forcedOperation;
        private Status _lock;
        private bool _positiveControlEnabled;

        /// <summary>
        /// Set only in SetStatus, so they keep the enum default Visible when the weather safety
        /// function is disabled; the master visibility is Collapsed in that case.
        /// </summary>
        private Visibility _blockOperationVisibility;
        private Visibility _windAlarm1Visibility;
        private Visibility _windAlarm2Visibility;
        private Visibility _windAlarm3Visibility;
        private Visibility _rainAlarmVisibility;
        private Visibility _frostAlarmVisibility;
        private Visibility _forcedOperationVisibility;
        /// <summary>
        /// Exactly one of these two is Visible when forced operation uses a 1-bit or a 2-bit mode,
        /// and both are Collapsed otherwise.
        /// </summary>
        private Visibility _activated1BitVisibility;
        private Visibility _activated2BitVisibility;

        #endregion

        #region Properties

        /// <summary>
        /// Every setter here raises the change notification even when the value is unchanged.
        /// </summary>
        public Visibility WeatherSafetyAlarmsVisibility
        {
            get => _weatherSafetyAlarmsVisibility;
            set
            {
                _weatherSafetyAlarmsVisibility = value;
                OnPropertyChanged(nameof(WeatherSafetyAlarmsVisibility));
            }
        }

        public Status WindAlarm1
        {
            get => _windAlarm1;
            set
            {
                _windAlarm1 = value;
                OnPropertyChanged(nameof(WindAlarm1));
            }
        }

        public Status WindAlarm2
        {
            get => _windAlarm2;
            set
            {
                _windAlarm2 = value;
                OnPropertyChanged(nameof(WindAlarm2));
            }
        }

        public Status WindAlarm3
        {
            get => _windAlarm3;
            set
            {
                _windAlarm3 = value;
                OnPropertyChanged(nameof(WindAlarm3));
            }
        }

        public Status RainAlarm
        {
            get => _rainAlarm;
            set
            {
                _rainAlarm = value;
                OnPropertyChanged(nameof(RainAlarm));
            }
        }

        public Status FrostAlarm
        {
            get => _frostAlarm;
            set
            {
                _frostAlarm = value;
                OnPropertyChanged(nameof(FrostAlarm));
            }
        }

        public Status ForcedOperation
        {
            get => _forcedOperation;
            set
            {
                _forcedOperation = value;
                OnPropertyChanged(nameof(ForcedOperation));
            }
        }

        public Status Lock
        {
            get => _lock;
            set
            {
                _lock = value;
                OnPropertyChanged(nameof(Lock));
            }
        }

        public bool PositiveControlEnabled
        {
            get => _positiveControlEnabled;
            set
            {
                _positiveControlEnabled = value;
                OnPropertyChanged(nameof(PositiveControlEnabled));
            }
        }

        public Visibility BlockOperationVisibility
        {
            get => _blockOperationVisibility;
            set
            {
                _blockOperationVisibility = value;
                OnPropertyChanged(nameof(BlockOperationVisibility));
            }
        }

        public Visibility WindAlarm1Visibility
        {
            get => _windAlarm1Visibility;
            set
            {
                _windAlarm1Visibility = value;
                OnPropertyChanged(nameof(WindAlarm1Visibility));
            }
        }

        public Visibility WindAlarm2Visibility
        {
            get => _windAlarm2Visibility;
            set
            {
                _windAlarm2Visibility = value;
                OnPropertyChanged(nameof(WindAlarm2Visibility));
            }
        }

        public Visibility WindAlarm3Visibility
        {
            get => _windAlarm3Visibility;
            set
            {
                _windAlarm3Visibility = value;
                OnPropertyChanged(nameof(WindAlarm3Visibility));
            }
        }

        public Visibility RainAlarmVisibility
        {
            get => _rainAlarmVisibility;
            set
            {
                _rainAlarmVisibility = value;
                OnPropertyChanged(nameof(RainAlarmVisibility));
            }
        }

        public Visibility FrostAlarmVisibility
        {
            get => _frostAlarmVisibility;
            set
            {
                _frostAlarmVisibility = value;
                OnPropertyChanged(nameof(FrostAlarmVisibility));
            }
        }

        public Visibility ForcedOperationVisibility
        {
            get => _forcedOperationVisibility;
            set
            {
                _forcedOperationVisibility = value;
                OnPropertyChanged(nameof(ForcedOperationVisibility));
            }
        }

        public Visibility Activated1BitVisibility
        {
            get => _activated1BitVisibility;
            set
            {
                _activated1BitVisibility = value;
                OnPropertyChanged(nameof(Activated1BitVisibility));
            }
        }

        public Visibility Activated2BitVisibility
        {
            get => _activated2BitVisibility;
            set
            {
                _activated2BitVisibility = value;
                OnPropertyChanged(nameof(Activated2BitVisibility));
            }
        }

        /// <summary>
        /// The 1-bit commands send Set1BitForcedOperation with true or false; the three 2-bit
        /// commands send the flag pairs (true, true), (true, false) and (false, false).
        /// </summary>
        public ICommand Activate1BitForceOperationCommand { get; }

        public ICommand Deactivate1BitForceOperationCommand { get; }

        public ICommand ActivateOn2BitForceOperationCommand { get; }

        public ICommand ActivateOff2BitForceOperationCommand { get; }

        public ICommand Deactivate2BitForceOperationCommand { get; }

        public ICommand ActivateBlockCommand { get; }

        public ICommand DeactivateBlockCommand { get; }

        #endregion

        /// <summary>
        /// SetStatus must run after the commands exist, because its alarm callback sets
        /// CanExecuteFlag on them and would find null properties otherwise.
        /// </summary>
        internal WeatherSafetyAlarmsViewModel(ushort channelIndex,
            IShutterService shutterService,
            IShutterTemplateService shutterTemplateService,
            ISecurityService securityService,
            IMessageBoxService messageBoxService)
        {
            _shutterService = shutterService;
            _shutterTemplateService = shutterTemplateService;
            _securityService = securityService;
            _messageBoxService = messageBoxService;
            _channelIndex = channelIndex;
            Activate1BitForceOperationCommand = new DelegateBasedCommand(Activate1BitForceOperation);
            Deactivate1BitForceOperationCommand = new DelegateBasedCommand(Deactivate1BitForceOperation);
            ActivateOn2BitForceOperationCommand = new DelegateBasedCommand(ActivateOn2BitForceOperation);
            ActivateOff2BitForceOperationCommand = new DelegateBasedCommand(ActivateOff2BitForceOperation);
            Deactivate2BitForceOperationCommand = new DelegateBasedCommand(Deactivate2BitForceOperation);
            ActivateBlockCommand = new DelegateBasedCommand(ActivateBlock);
            DeactivateBlockCommand = new DelegateBasedCommand(DeactivateBlock);
            SetStatus();

        }

        #region Methods

        /// <summary>
        /// Stores the read/write state, enables all seven commands to match it, then turns off
        /// groups whose state is Active. Example: isEnabled true, ForcedOperation Active and Lock
        /// Inactive leave the five forced commands off and the two block commands on.
        /// </summary>
        internal void SetReadWriteMode(bool isEnabled)
        {
            IsEnabled = isEnabled;
            ((DelegateBasedCommand)Activate1BitForceOperationCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)Deactivate1BitForceOperationCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ActivateOn2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ActivateOff2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)Deactivate2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ActivateBlockCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)DeactivateBlockCommand).CanExecuteFlag = IsEnabled;

            // While forced operation is Active, all five forced-operation commands are off
            // whatever the read/write mode is.
            if (ForcedOperation == Status.Active)
            {
                ((DelegateBasedCommand)Activate1BitForceOperationCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)Deactivate1BitForceOperationCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)ActivateOn2BitForceOperationCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)ActivateOff2BitForceOperationCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)Deactivate2BitForceOperationCommand).CanExecuteFlag = false;
            }
            else
            {
                ((DelegateBasedCommand)Activate1BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)Deactivate1BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)ActivateOn2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)ActivateOff2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)Deactivate2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
            }

            // While the lock is Active, both block commands are off; otherwise they follow
            // IsEnabled.
            if (Lock == Status.Active)
            {
                ((DelegateBasedCommand)ActivateBlockCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)DeactivateBlockCommand).CanExecuteFlag = false;
            }
            else
            {
                ((DelegateBasedCommand)ActivateBlockCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)DeactivateBlockCommand).CanExecuteFlag = IsEnabled;
            }
        }

        /// <summary>
        /// Sends activation with the mode chosen in SetStatus; a false result from the service
        /// shows the information message.
        /// </summary>
        private void Activate1BitForceOperation()
        {
            bool success = _shutterService.Set1BitForcedOperation(_channelIndex, true, _forcedOperationMode);
            ShowMessageBox(success);
        }

        private void Deactivate1BitForceOperation()
        {
            bool success = _shutterService.Set1BitForcedOperation(_channelIndex, false, _forcedOperationMode);
            ShowMessageBox(success);
        }

        private void ActivateOn2BitForceOperation()
        {
            // The second flag separates the On (true) and Off (false) activations;
            // Deactivate2BitForceOperation sends false for both flags.
            bool success = _shutterService.Set2BitForcedOperation(_channelIndex, true, true, _forcedOperationMode);
            ShowMessageBox(success);
        }

        private void ActivateOff2BitForceOperation()
        {
            bool success = _shutterService.Set2BitForcedOperation(_channelIndex, true, false, _forcedOperationMode);
            ShowMessageBox(success);
        }

        private void Deactivate2BitForceOperation()
        {
            bool success = _shutterService.Set2BitForcedOperation(_channelIndex, false, false, _forcedOperationMode);
            ShowMessageBox(success);
        }

        private void ActivateBlock()
        {
            // Block requests carry no forced-operation mode, only the channel and the on/off flag.
            bool success = _shutterService.SetBlock(_channelIndex, true);
            ShowMessageBox(success);
        }

        private void DeactivateBlock()
        {
            bool success = _shutterService.SetBlock(_channelIndex, false);
            ShowMessageBox(success);
        }

        /// <summary>
        /// The parameter receives the service call's success flag; the localized message appears
        /// only on failure, and a success shows nothing.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        private void SetStatus()
        {
            // All visibility decisions below rest on these channel parameters, or on template
            // parameters when the channel is set to use the template.
            var shutterModel = _shutterService.GetShutterChannelParameters(_channelIndex);

            WeatherSafetyAlarmsVisibility = shutterModel.IsFunctionWeatherSafetyAlarmsEnabled ? Visibility.Visible : Visibility.Collapsed;

            // With the function off, the section stays Collapsed, no alarm bytes are requested,
            // and the forced and lock states stay at their defaults.
            if (!shutterModel.IsFunctionWeatherSafetyAlarmsEnabled) return;

            var shutterTemplateModel = _shutterTemplateService.GetShutterTemplateChannelParameters();
            var securityModel = _securityService.GetSecurityParameters();
            // The same template flag decides the source for the mode, the visibilities and the
            // priority sequence, so the three always come from one parameter set.
            _forcedOperationMode = shutterModel.UseSafetyWeatherAlarmsTemplate
                ? shutterTemplateModel.EnableForcedOperation
                : shutterModel.EnableForcedOperation;

            // Wind, forced-operation and block visibilities come from the template in this branch
            // and from the channel in the other; the rules are identical in both.
            if (shutterModel.UseSafetyWeatherAlarmsTemplate)
            {
                WindAlarm1Visibility = shutterTemplateModel.EnableWind1 ? Visibility.Visible : Visibility.Collapsed;
                WindAlarm2Visibility = shutterTemplateModel.EnableWind2 ? Visibility.Visible : Visibility.Collapsed;
                WindAlarm3Visibility = shutterTemplateModel.EnableWind3 ? Visibility.Visible : Visibility.Collapsed;
                // Either 1-bit polarity shows the 1-bit controls; polarity is not distinguished
                // here.
                Activated1BitVisibility = shutterTemplateModel.EnableForcedOperation == ForcedOperationMode.Activated1Bit0Active ||
                    shutterTemplateModel.EnableForcedOperation == ForcedOperationMode.Activated1Bit1Active
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                Activated2BitVisibility = shutterTemplateModel.EnableForcedOperation == ForcedOperationMode.Activated2Bit
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                // Any mode other than Inactive shows the forced-operation indicator, which covers
                // both the 1-bit and the 2-bit cases.
                ForcedOperationVisibility = shutterTemplateModel.EnableForcedOperation == ForcedOperationMode.Inactive ? Visibility.Collapsed : Visibility.Visible;

                // The block indicator is hidden only when the block reaction is Deactivated.
                BlockOperationVisibility = shutterTemplateModel.ReactionOnBlockMode == ReactionOnBlockMode.Deactivated
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
            else
            {
                WindAlarm1Visibility = shutterModel.EnableWind1 ? Visibility.Visible : Visibility.Collapsed;
                WindAlarm2Visibility = shutterModel.EnableWind2 ? Visibility.Visible : Visibility.Collapsed;
                WindAlarm3Visibility = shutterModel.EnableWind3 ? Visibility.Visible : Visibility.Collapsed;
                Activated1BitVisibility = shutterModel.EnableForcedOperation == ForcedOperationMode.Activated1Bit0Active ||
                    shutterModel.EnableForcedOperation == ForcedOperationMode.Activated1Bit1Active
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                Activated2BitVisibility = shutterModel.EnableForcedOperation == ForcedOperationMode.Activated2Bit
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                ForcedOperationVisibility = shutterModel.EnableForcedOperation == ForcedOperationMode.Inactive ? Visibility.Collapsed : Visibility.Visible;

                BlockOperationVisibility = shutterModel.ReactionOnBlockMode == ReactionOnBlockMode.Deactivated
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }

            // Rain and frost always come from the security parameters, whether or not the template
            // is used.
            RainAlarmVisibility = securityModel.RainActivated ? Visibility.Visible : Visibility.Collapsed;
            FrostAlarmVisibility = securityModel.FrostActivated ? Visibility.Visible : Visibility.Collapsed;
            // Collapses the section again when none of the seven indicators is visible. Example:
            // all three winds off, forced mode Inactive, block reaction Deactivated, and rain and
            // frost off give Collapsed, so Update then ignores incoming data.
            WeatherSafetyAlarmsVisibility = WindAlarm1Visibility == Visibility.Collapsed &&
                                            WindAlarm2Visibility == Visibility.Collapsed &&
                                            WindAlarm3Visibility == Visibility.Collapsed &&
                                            ForcedOperationVisibility == Visibility.Collapsed &&
                                            BlockOperationVisibility == Visibility.Collapsed &&
                                            RainAlarmVisibility == Visibility.Collapsed &&
                                            FrostAlarmVisibility == Visibility.Collapsed
                ? Visibility.Collapsed
                : Visibility.Visible;

            // Read here so that the callback below decodes with the parameter set chosen above.
            var prioritySequenceOfAlarmsMode = shutterModel.UseSafetyWeatherAlarmsTemplate
                ? shutterTemplateModel.PrioritySequenceOfAlarms
                : shutterModel.PrioritySequenceOfAlarms;

            // The reply must hold at least five bytes: the fifth byte (index 4) carries the
            // current forced and block bits, and the last byte carries the companion bits that
            // separate Inactive from Disabled.
            _shutterService.GetWeatherSafetyAlarms(_channelIndex, data =>
            {
                byte forcedAndBlockBits = data.Skip(4).First();
                byte mirerenForcedAndBlockBits = data.Last();
                SetForcedAndBlock(forcedAndBlockBits, mirerenForcedAndBlockBits, prioritySequenceOfAlarmsMode);
            });
        }

        /// <summary>
        /// Maps the priority sequence to bit positions. Each bit index equals that alarm's position
        /// in the sequence name: WeatherBlockForced gives forced bit 2 and block bit 1, and
        /// ForcedWeatherBlock gives forced bit 0 and block bit 2. Any other value changes neither
        /// state nor the command flags.
        /// </summary>
        private void SetForcedAndBlock(byte forcedAndBlockBits, byte mirerenForcedAndBlockBits, PrioritySequenceOfAlarmsMode prioritySequenceOfAlarms)
        {
            if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.WeatherBlockForced)
            {
                SetForcedAndBlockStatus(forcedAndBlockBits, mirerenForcedAndBlockBits, 2, 1);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.WeatherForcedBlock)
            {
                SetForcedAndBlockStatus(forcedAndBlockBits, mirerenForcedAndBlockBits, 1, 2);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.BlockWeatherForced)
            {
                SetForcedAndBlockStatus(forcedAndBlockBits, mirerenForcedAndBlockBits, 2, 0);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.BlockForcedWeather)
            {
                SetForcedAndBlockStatus(forcedAndBlockBits, mirerenForcedAndBlockBits, 1, 0);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.ForcedWeatherBlock)
            {
                SetForcedAndBlockStatus(forcedAndBlockBits, mirerenForcedAndBlockBits, 0, 2);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.ForcedBlockWeather)
            {
                SetForcedAndBlockStatus(forcedAndBlockBits, mirerenForcedAndBlockBits, 0, 1);
            }
        }

        /// <summary>
        /// Decodes each state in three ways: the bit set in the first byte gives Active, otherwise
        /// the bit set in the second byte gives Inactive, otherwise Disabled. Example: first byte
        /// 0x04 and second byte 0x06 with forced bit 2 and block bit 1 give ForcedOperation Active
        /// and Lock Inactive.
        /// </summary>
        private void SetForcedAndBlockStatus(byte forcedAndBlockBits,
            byte mirerenForcedAndBlockBits,
            byte forcedOperationBit,
            byte blockOperationBit)
        {
            bool isBitSetForced = BitUtils.IsBitSet(forcedAndBlockBits, forcedOperationBit);

            if (isBitSetForced)
            {
                ForcedOperation = Status.Active;
            }
            else
            {
                ForcedOperation = BitUtils.IsBitSet(mirerenForcedAndBlockBits, forcedOperationBit) 
                    ? Status.Inactive
                    : Status.Disabled;
            }

            bool isBitSetBlocked = BitUtils.IsBitSet(forcedAndBlockBits, blockOperationBit);

            if (isBitSetBlocked)
            {
                Lock = Status.Active;
            }
            else
            {
                Lock = BitUtils.IsBitSet(mirerenForcedAndBlockBits, blockOperationBit) 
                    ? Status.Inactive
                    : Status.Disabled;
            }

            // Repeats the gating rules of SetReadWriteMode for the new states through the
            // dispatcher, at Normal priority, using the current IsEnabled.
            DispatcherUtil.Invoke(() =>
            {
                if (ForcedOperation == Status.Active)
                {
                    ((DelegateBasedCommand)Activate1BitForceOperationCommand).CanExecuteFlag = false;
                    ((DelegateBasedCommand)Deactivate1BitForceOperationCommand).CanExecuteFlag = false;
                    ((DelegateBasedCommand)ActivateOn2BitForceOperationCommand).CanExecuteFlag = false;
                    ((DelegateBasedCommand)ActivateOff2BitForceOperationCommand).CanExecuteFlag = false;
                    ((DelegateBasedCommand)Deactivate2BitForceOperationCommand).CanExecuteFlag = false;
                }
                else
                {
                    ((DelegateBasedCommand)Activate1BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                    ((DelegateBasedCommand)Deactivate1BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                    ((DelegateBasedCommand)ActivateOn2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                    ((DelegateBasedCommand)ActivateOff2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                    ((DelegateBasedCommand)Deactivate2BitForceOperationCommand).CanExecuteFlag = IsEnabled;
                }

                if (Lock == Status.Active)
                {
                    ((DelegateBasedCommand)ActivateBlockCommand).CanExecuteFlag = false;
                    ((DelegateBasedCommand)DeactivateBlockCommand).CanExecuteFlag = false;
                }
                else
                {
                    ((DelegateBasedCommand)ActivateBlockCommand).CanExecuteFlag = IsEnabled;
                    ((DelegateBasedCommand)DeactivateBlockCommand).CanExecuteFlag = IsEnabled;
                }
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Expects at least five bytes, in the order wind 1, wind 2, wind 3, rain, frost. Each byte
        /// gives Active when bit 0 is set, Inactive when only bit 4 is set, and Disabled otherwise:
        /// 0x11 gives Active, 0x10 Inactive and 0x00 Disabled. Alarms whose own indicator is hidden
        /// are still decoded.
        /// </summary>
        internal void Update(byte[] data)
        {
            if (WeatherSafetyAlarmsVisibility == Visibility.Collapsed) return;

            byte windAlarm1 = data[0];

            if (BitUtils.IsBitSet(windAlarm1, 0)) WindAlarm1 = Status.Active;
            else if (!BitUtils.IsBitSet(windAlarm1, 0) && BitUtils.IsBitSet(windAlarm1, 4)) WindAlarm1 = Status.Inactive;
            else WindAlarm1 = Status.Disabled;

            byte windAlarm2 = data[1];

            if (BitUtils.IsBitSet(windAlarm2, 0)) WindAlarm2 = Status.Active;
            else if (!BitUtils.IsBitSet(windAlarm2, 0) && BitUtils.IsBitSet(windAlarm2, 4)) WindAlarm2 = Status.Inactive;
            else WindAlarm2 = Status.Disabled;

            byte windAlarm3 = data[2];

            if (BitUtils.IsBitSet(windAlarm3, 0)) WindAlarm3 = Status.Active;
            else if (!BitUtils.IsBitSet(windAlarm3, 0) && BitUtils.IsBitSet(windAlarm3, 4)) WindAlarm3 = Status.Inactive;
            else WindAlarm3 = Status.Disabled;

            byte rainAlarm = data[3];

            if (BitUtils.IsBitSet(rainAlarm, 0)) RainAlarm = Status.Active;
            else if (!BitUtils.IsBitSet(rainAlarm, 0) && BitUtils.IsBitSet(rainAlarm, 4)) RainAlarm = Status.Inactive;
            else RainAlarm = Status.Disabled;

            byte frostAlarm = data[4];

            if (BitUtils.IsBitSet(frostAlarm, 0)) FrostAlarm = Status.Active;
            else if (!BitUtils.IsBitSet(frostAlarm, 0) && BitUtils.IsBitSet(frostAlarm, 4)) FrostAlarm = Status.Inactive;
            else FrostAlarm = Status.Disabled;
        }

        #endregion
    }
}
