/*
 * Shows one temperature-dependent resistance channel, such as a Pt100, Pt1000 or Kt_Kty sensor,
 * together with its thresholds. Both constructors build the caption and value name from the signal
 * type, the channel's declared min/max range and a unit. They then set up the two threshold
 * editors that come from the base class. Entering the tab clears device communication, schedules a
 * data refresh for this channel and opens the help page.
 */
using System;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;

namespace lanleLor.AnalogDevice.ViewModels
{
    /// <summary>
    /// Input temperature dependent resistance view that helps user to connect Pt100 and Pt1000 sensor to an analog input device
    /// </summary>
    public class InputTemperatureDependentResistanceViewModel : ChannelWithThresholdsWithBorderViewModel
    {
        /// <summary>
        /// Variant for callers that pass the channel number separately. That number only feeds the
        /// caption and value name; the base class takes its channel from the configuration.
        /// </summary>
        public InputTemperatureDependentResistanceViewModel(IAnalogDevice model, ChannelConfiguration channelConfiguration, byte channelNumber, SignalType signalType, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, string.Empty, model)
        {
            Caption = GetValueName(signalType, model.ChannelInformation, channelNumber);
            HelpDisplayer = helpDisplayer;
            ValueName = GetValueName(signalType, model.ChannelInformation, channelNumber);
            // Expects the base class to provide at least two threshold entries; indexes 0 and 1
            // are initialised in that order.
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[0], 0);
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[1], 1);
        }

        public InputTemperatureDependentResistanceViewModel(IAnalogDevice model, ChannelConfiguration channelConfiguration, SignalType signalType, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, string.Empty, model)
        {
            Caption = GetValueName(signalType, model.ChannelInformation, channelConfiguration.ChannelNumber);
            HelpDisplayer = helpDisplayer;
            ValueName = GetValueName(signalType, model.ChannelInformation, channelConfiguration.ChannelNumber);
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[0], 0);
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[1], 1);
        }


        public override void OnEnter()
        {
            base.OnEnter();

            // Communication is cleared before the refresh for this channel is queued, and the help
            // page is shown only after both device calls return.
            Device.ClearCommunication();
            Device.ScheduleAnalogInputDataRefresh(ChannelNumber);
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.AnalogDevice.Help.HelpTemperatureDependentResistance_{0}.html"));
        }

        /// <summary>
        /// Channels 1 and 3 report resistance in ohms when wired as a three-conductor Pt100 or
        /// Pt1000; every other channel or signal type reports degrees Celsius. For example, channel
        /// 1 with Pt100_3Conductor_50_150 gives "Ω", while channel 2 with the same type gives "°C".
        /// </summary>
        public virtual string GetUnitForChannel(byte channelNumber, SignalType signalType)
        {
            if (channelNumber == 1 || channelNumber == 3)
            {
                if (signalType == SignalType.Pt1000_3Conductor_1000_50_150 ||
                    signalType == SignalType.Pt100_3Conductor_50_150)
                {
                    return "Ω";
                }
            }
            return "°C";
        }

        /// <summary>
        /// Fills the localized template for the signal type with the declared minimum, maximum and
        /// unit as format arguments 0, 1 and 2. The Kt_Kty_50_150 text takes no arguments, and any
        /// other signal type yields an empty name.
        /// </summary>
        private string GetValueName(SignalType signalType, IChannelInformation channelInformation, byte channelNumber)
        {
            var min = channelInformation.GetDeclaredMinMaxValuesForChannel(channelNumber).Item1;
            var max = channelInformation.GetDeclaredMinMaxValuesForChannel(channelNumber).Item2;
            switch (signalType)
            {
                case SignalType.Pt100_2Conductor_50_150:
                    return String.Format(LocalizableStrings.Messages["Pt100_2_Conductor_Type"].ToString(), min, max, GetUnitForChannel(channelNumber, signalType));
                case SignalType.Pt100_3Conductor_50_150:
                    return String.Format(LocalizableStrings.Messages["Pt100_3_Conductor_Type"].ToString(), min, max, GetUnitForChannel(channelNumber, signalType));
                case SignalType.Pt1000_2Conductor_1000_50_150:
                    return String.Format(LocalizableStrings.Messages["Pt1000_2_Conductor_Type"].ToString(), min, max, GetUnitForChannel(channelNumber, signalType));
                case SignalType.Pt1000_3Conductor_1000_50_150:
                    return String.Format(LocalizableStrings.Messages["Pt1000_3_Conductor_Type"].ToString(), min, max, GetUnitForChannel(channelNumber, signalType));
                case SignalType.Kt_Kty_50_150:
                    return LocalizableStrings.Messages["KtKtyType"].ToString();
                default:
                    return String.Empty;
            }
        }
    }
}
