/*
 * Stage control for a relay fan. Commands for stages 0 to 3 and a reset go to the device, and each
 * fan status decides which stage shows as active, which stage buttons are visible under the
 * current limitation, and whether the speed is marked as overridden from the bus. Visibility comes
 * from a mask attribute on the configured FanLimitation, reduced by the configured number of
 * stages. The owning view model forwards statuses through OnFanStatus, and this class does not
 * subscribe to the device itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration;
using Extension.Hvac.Model.Configuration.Outputs;
using Extension.Hvac.Model.Enums;
using lanleLor.Base;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels.Fans
{
    public class MultipleStageFanControl : FanControlViewModel
    {
        #region Fields
        /// <summary>
        /// Cast from the channel's fan configuration in the constructor, so the channel must be
        /// configured as a relay fan or the cast throws.
        /// </summary>
        private readonly FanRelayConfiguration _fanRelayConfiguration;
        private Visibility _fanStage0Visibility;
        private Visibility _fanStage1Visibility;
        private Visibility _fanStage2Visibility;
        private Visibility _fanStage3Visibility;
        private Status _fanSpeedOverwritten;
        private bool _fanStage0Active;
        private bool _fanStage1Active;
        private bool _fanStage2Active;
        private bool _fanStage3Active;
        private string _enabledFanStagesRendered = string.Empty;
        /// <summary>
        /// Read once at construction. SetLimitation uses it to hide stage 2 when there is only one
        /// stage and stage 3 when there are fewer than three.
        /// </summary>
        private readonly int _numberOfFanStages;
        #endregion Fields

        #region Bindings
        public ICommand SetFanStage0 { get; }
        public ICommand SetFanStage1 { get; }
        public ICommand SetFanStage2 { get; }
        public ICommand SetFanStage3 { get; }
        public ICommand ResetFan { get; }

        public Visibility FanStage0Visibility
        {
            get => _fanStage0Visibility;
            private set
            {
                _fanStage0Visibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility FanStage1Visibility
        {
            get => _fanStage1Visibility;
            private set
            {
                _fanStage1Visibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility FanStage2Visibility
        {
            get => _fanStage2Visibility;
            private set
            {
                _fanStage2Visibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility FanStage3Visibility
        {
            get => _fanStage3Visibility;
            private set
            {
                _fanStage3Visibility = value;
                OnPropertyChanged();
            }
        }

        public bool FanStage0Active
        {
            get => _fanStage0Active;
            internal set
            {
                _fanStage0Active = value;
                OnPropertyChanged();
            }
        }

        public bool FanStage1Active
        {
            get => _fanStage1Active;
            internal set
            {
                _fanStage1Active = value;
                OnPropertyChanged();
            }
        }

        public bool FanStage2Active
        {
            get => _fanStage2Active;
            internal set
            {
                _fanStage2Active = value;
                OnPropertyChanged();
            }
        }

        public bool FanStage3Active
        {
            get => _fanStage3Active;
            internal set
            {
                _fanStage3Active = value;
                OnPropertyChanged();
            }
        }

        public string EnabledFanStagesRendered
        {
            get => _enabledFanStagesRendered;
            internal set
            {
                _enabledFanStagesRendered = value;
                OnPropertyChanged();
            }
        }

        public Status FanSpeedOverwritten
        {
            get => _fanSpeedOverwritten;
            private set
            {
                _fanSpeedOverwritten = value;
                OnPropertyChanged();
            }
        }
        #endregion Bindings

        #region Ctor
        public MultipleStageFanControl(byte channel, byte fanIndex, IHvacDevice device) : base(channel, fanIndex)
        {
            _fanRelayConfiguration = (FanRelayConfiguration)device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).FanConfiguration;
            _numberOfFanStages = _fanRelayConfiguration.NumberOfFanStages;
            // Each command captures channel and fanIndex and sends one fixed stage. Which commands
            // the user can reach depends on the visibilities set in SetLimitation.
            SetFanStage0 = new DelegateBasedCommand(() => device.SetFanStage(channel, fanIndex, 0));
            SetFanStage1 = new DelegateBasedCommand(() => device.SetFanStage(channel, fanIndex, 1));
            SetFanStage2 = new DelegateBasedCommand(() => device.SetFanStage(channel, fanIndex, 2));
            SetFanStage3 = new DelegateBasedCommand(() => device.SetFanStage(channel, fanIndex, 3));
            ResetFan = new DelegateBasedCommand(() => device.ResetFanStage(channel, fanIndex));
        }
        #endregion Ctor

        #region Others
        public override void OnFanStatus(FanStatus fanStatus)
        {
            // Repeats the owner's channel and fan-index check, so statuses meant for other fans
            // are ignored even when this method is called directly.
            if(Channel != fanStatus.Channel || FanIndex != fanStatus.FanIndex)
            {
                return;
            }
            base.OnFanStatus(fanStatus);

            // In step-switch mode the lower stages stay lit as well. For example, Stage 2 with
            // StepSwitch marks stages 1 and 2 active, while any other mode marks only stage 2.
            // Stage 0 is active only when the stage is exactly 0.
            FanStage0Active = fanStatus.Stage == 0;
            FanStage1Active = fanStatus.Stage == 1 || (fanStatus.Stage >= 1 && _fanRelayConfiguration.FanOperatingMode == FanOperatingMode.StepSwitch);
            FanStage2Active = fanStatus.Stage == 2 || (fanStatus.Stage >= 2 && _fanRelayConfiguration.FanOperatingMode == FanOperatingMode.StepSwitch);
            FanStage3Active = fanStatus.Stage == 3 || (fanStatus.Stage == 3 && _fanRelayConfiguration.FanOperatingMode == FanOperatingMode.StepSwitch);

            // Only one limitation is applied: Limit1 wins over Limit2, and Limit2 wins over
            // Limit3. With no flag set, LimitNoChange decides which stages are visible.
            if(fanStatus.Limit1)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 1";
                SetLimitation(_fanRelayConfiguration.Limitation1);
            }
            else if(fanStatus.Limit2)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 2";
                SetLimitation(_fanRelayConfiguration.Limitation2);
            }
            else if(fanStatus.Limit3)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 3";
                SetLimitation(_fanRelayConfiguration.Limitation3);

            }
            else
            {
                EnabledLimitation = string.Empty;
                SetLimitation(FanLimitation.LimitNoChange);
            }

            // Set whenever any of the three flags is on, regardless of which limitation was chosen
            // above.
            Limitation = fanStatus.Limit1 || fanStatus.Limit2 || fanStatus.Limit3 ? Status.Enabled : Status.Disabled;
            // The bus fan mode marks the speed as overridden with an informational status, and
            // every other mode clears the mark.
            FanSpeedOverwritten = fanStatus.FanMode == FanMode.mireRen ? Status.Informational : Status.Disabled;
        }

        /// <summary>
        /// Turns the limitation's mask attribute into four flags for stages 0 to 3. Stage 2 also
        /// requires more than one configured stage, and stage 3 more than two. The flags set each
        /// button's visibility, and the indices of the set flags are joined into display text. For
        /// example, a mask enabling every stage on a two-stage fan gives true, true, true, false,
        /// shows stages 0 to 2, and renders "0,1,2".
        /// </summary>
        private void SetLimitation(FanLimitation fanLimitation)
        {
            var attribute = fanLimitation.ExtractAttributeFromEnumValue<FanLimitiationMaskAttribute>();
            var stagesEnabled = new List<bool>
            {attribute.OffEnabled, attribute.Stage1Enabled, attribute.Stage2Enabled && _numberOfFanStages > 1, attribute.Stage3Enabled && _numberOfFanStages > 2}.ToArray();
            FanStage0Visibility = stagesEnabled[0] ? Visibility.Visible : Visibility.Collapsed;
            FanStage1Visibility = stagesEnabled[1] ? Visibility.Visible : Visibility.Collapsed;
            FanStage2Visibility = stagesEnabled[2] ? Visibility.Visible : Visibility.Collapsed;
            FanStage3Visibility = stagesEnabled[3] ? Visibility.Visible : Visibility.Collapsed;
            EnabledFanStagesRendered = string.Join(",", stagesEnabled.Select((b, i) => new { Enabled = b, Index = i }).Where(a => a.Enabled).Select(a => a.Index));
        }
        #endregion Others
    }
}
