/*
 * View model for a relay-driven fan with up to four stages, off plus three, on one channel. The
 * constructor takes that channel's relay configuration and builds commands that send a stage
 * request or a reset to the device. Each incoming FanStatus that matches this channel and fan
 * index sets which stage is shown as active. Through SetLimitation, it also sets which stages are
 * visible under the current limitation. Stage visibility depends on both the limitation's
 * attribute mask and the configured number of stages.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Outputs;
using Extension.Hvac.Model.Enums;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels.Fans
{
    public class MultipleStageFanControl : FanControlViewModel
    {
        #region Fields

        /// <summary>
        /// Read on every status update for the operating mode and the three limitation settings.
        /// </summary>
        private readonly FanRelayConfiguration _fanRelayConfiguration;

        private Visibility _fanStage0Visibility;
        private Visibility _fanStage1Visibility;
        private Visibility _fanStage2Visibility;
        private Visibility _fanStage3Visibility;
        private Status _fanSpeedOverwritten;
        #region RelaysState

        private bool _fanStage0Active;
        private bool _fanStage1Active;
        private bool _fanStage2Active;
        private bool _fanStage3Active;

        #endregion RelaysState

        #endregion Fields

        #region Commands

        public ICommand SetFanStage0 { get; }
        public ICommand SetFanStage1 { get; }
        public ICommand SetFanStage2 { get; }
        public ICommand SetFanStage3 { get; }
        public ICommand ResetFan { get; }

        #endregion Commands

        #region Properties

        /// <summary>
        /// Like the other properties here, the setter raises change notification on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public Visibility FanStage0Visibility
        {
            get => _fanStage0Visibility;
            private set
            {
                _fanStage0Visibility = value;
                OnPropertyChanged(nameof(FanStage0Visibility));
            }
        }

        public Visibility FanStage1Visibility
        {
            get => _fanStage1Visibility;
            private set
            {
                _fanStage1Visibility = value;
                OnPropertyChanged(nameof(FanStage1Visibility));
            }
        }

        public Visibility FanStage2Visibility
        {
            get => _fanStage2Visibility;
            private set
            {
                _fanStage2Visibility = value;
                OnPropertyChanged(nameof(FanStage2Visibility));
            }
        }

        public Visibility FanStage3Visibility
        {
            get => _fanStage3Visibility;
            private set
            {
                _fanStage3Visibility = value;
                OnPropertyChanged(nameof(FanStage3Visibility));
            }
        }

        public bool FanStage0Active
        {
            get => _fanStage0Active;
            internal set
            {
                _fanStage0Active = value;
                OnPropertyChanged(nameof(FanStage0Active));
            }
        }

        public bool FanStage1Active
        {
            get => _fanStage1Active;
            internal set
            {
                _fanStage1Active = value;
                OnPropertyChanged(nameof(FanStage1Active));
            }
        }

        public bool FanStage2Active
        {
            get => _fanStage2Active;
            internal set
            {
                _fanStage2Active = value;
                OnPropertyChanged(nameof(FanStage2Active));
            }
        }

        public bool FanStage3Active
        {
            get => _fanStage3Active;
            internal set
            {
                _fanStage3Active = value;
                OnPropertyChanged(nameof(FanStage3Active));
            }
        }

        private string _enabledFanStagesRendered = string.Empty;
        /// <summary>
        /// Copied from the configuration once in the constructor; it caps which of stages 2 and 3
        /// SetLimitation can make visible.
        /// </summary>
        private readonly int _numberOfFanStages;

        public string EnabledFanStagesRendered
        {
            get => _enabledFanStagesRendered;
            internal set
            {
                _enabledFanStagesRendered = value;
                OnPropertyChanged(nameof(EnabledFanStagesRendered));
            }
        }

        public Status FanSpeedOverwritten
        {
            get => _fanSpeedOverwritten;
            private set
            {
                _fanSpeedOverwritten = value;
                OnPropertyChanged(nameof(FanSpeedOverwritten));
            }
        }

        #endregion Properties

        public MultipleStageFanControl(byte channel, byte fanIndex, IHvacDevice device) : base(channel, fanIndex)
        {
            // ElementAt indexes the channel configurations by channel number, and the cast throws
            // if that channel's fan configuration is not a FanRelayConfiguration.
            _fanRelayConfiguration = (FanRelayConfiguration)device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).FanConfiguration;
            _numberOfFanStages = _fanRelayConfiguration.NumberOfFanStages;
            // Each command captures channel and fanIndex and sends a fixed stage value from 0 to
            // 3; ResetFan sends a reset instead of a stage.
            SetFanStage0 = new DelegateBasedCommand(() => { device.SetFanStage(channel, fanIndex, 0x00); });
            SetFanStage1 = new DelegateBasedCommand(() => { device.SetFanStage(channel, fanIndex, 0x01); });
            SetFanStage2 = new DelegateBasedCommand(() => { device.SetFanStage(channel, fanIndex, 0x02); });
            SetFanStage3 = new DelegateBasedCommand(() => { device.SetFanStage(channel, fanIndex, 0x03); });
            ResetFan =  new DelegateBasedCommand(() => { device.ResetFanStage(channel, fanIndex); });
        }

        public override void OnFanStatus(FanStatus fanStatus)
        {
            // Updates for other channels or fans are dropped before anything runs, including the
            // base handler.
            if (Channel != fanStatus.Channel || FanIndex != fanStatus.FanIndex)
                return;
            base.OnFanStatus(fanStatus);
            FanStage0Active = fanStatus.Stage == 0x00; 
            // In StepSwitch mode a higher stage also marks the lower stages active. For example,
            // reported stage 2 sets Stage1 and Stage2 active and Stage0 and Stage3 inactive. In
            // any other mode only the reported stage is active.
            FanStage1Active = fanStatus.Stage == 0x01 ||
                              (fanStatus.Stage >= 0x01 && _fanRelayConfiguration.FanOperatingMode == FanOperatingMode.StepSwitch);
            FanStage2Active = fanStatus.Stage == 0x02 ||
                              (fanStatus.Stage >= 0x02 && _fanRelayConfiguration.FanOperatingMode == FanOperatingMode.StepSwitch);
            FanStage3Active = fanStatus.Stage == 0x03 ||
                              (fanStatus.Stage == 0x03 && _fanRelayConfiguration.FanOperatingMode == FanOperatingMode.StepSwitch);

            // Limitations are checked in the order 1, 2, 3, so if several bytes are set, the
            // lowest-numbered one decides the label and the stage visibility.
            if (fanStatus.Limit1)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 1";
                SetLimitation(_fanRelayConfiguration.Limitation1);
            }
            else if (fanStatus.Limit2)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 2";
                SetLimitation(_fanRelayConfiguration.Limitation2);
            }
            else if (fanStatus.Limit3)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 3";
                SetLimitation(_fanRelayConfiguration.Limitation3);
            }
            else
            {
                EnabledLimitation = string.Empty;
                SetLimitation(FanLimitation.LimitNoChange);
            }

            // Taken from all three flags together, independent of which branch above ran.
            Limitation = fanStatus.Limit1 || fanStatus.Limit2 || fanStatus.Limit3 ? Status.Active : Status.NotActive;

            FanSpeedOverwritten = fanStatus.FanMode == FanMode.mireRen ? Status.Forced : Status.NotActive;
        }

        private void SetLimitation(FanLimitation fanLimitation)
        {
            // The stage mask comes from the FanLimitiationMaskAttribute placed on the given enum
            // value.
            var attributes = fanLimitation.ExtractAttributeFromEnumValue<FanLimitiationMaskAttribute>();
            // The index in this array equals the stage number. Stages 2 and 3 are also gated by
            // _numberOfFanStages, so a two-stage fan never shows stage 3, whatever the mask says.
            var attributesList = new[]
            {
                attributes.OffEnabled,
                attributes.Stage1Enabled,
                attributes.Stage2Enabled && _numberOfFanStages > 1,
                attributes.Stage3Enabled && _numberOfFanStages > 2
            };
            FanStage0Visibility = attributesList[0] ? Visibility.Visible : Visibility.Collapsed;
            FanStage1Visibility = attributesList[1] ? Visibility.Visible : Visibility.Collapsed;
            FanStage2Visibility = attributesList[2] ? Visibility.Visible : Visibility.Collapsed;
            FanStage3Visibility = attributesList[3] ? Visibility.Visible : Visibility.Collapsed;

            // Joins the indices of the visible stages with commas. A mask enabling off, stage 1
            // and stage 2 on a two-stage fan renders "0,1,2"; an all-false mask renders an empty
            // string.
            EnabledFanStagesRendered = string.Join(",",
                attributesList
                    .Select((b, i) => new
                    {
                        Enabled = b,
                        Index = i
                    })
                    .Where(a => a.Enabled)
                    .Select(a => a.Index)
            );
        }
    }
}
