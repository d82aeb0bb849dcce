/*
 * Channel tab for inputs that measure voltage, current or resistance. The base class receives the
 * plain measured-quantity label, while ValueName gets the same label with the signal type's
 * Description attribute appended. Both labels come from a lookup of the channel's configuration on
 * the device. The constructor wires up two threshold views and the sensor custom data for the
 * channel. Entering the tab schedules a refresh of that channel's analog input data and shows the
 * matching help page.
 */
using System;
using System.ComponentModel;
using System.Linq;
using lanleLor.Aes.Localization;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Aes.ViewModels
{
    public class CurrentVoltageResistanceViewModel : ChannelWithThresholdsWithBorderViewModel
    {
        public CurrentVoltageResistanceViewModel(ChannelConfiguration channelConfiguration, IAnalogDevice device, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, GetMeasuredValueType(channelConfiguration.ChannelNumber, device, false), device)
        {
            HelpDisplayer = helpDisplayer;
            IsEnabled = true;
            ValueName = GetMeasuredValueType(channelConfiguration.ChannelNumber, device, true);
            CustomData = new SensorsCustomDataViewModel(device, channelConfiguration.ChannelNumber);
            // Only indices 0 and 1 are set up, matching the two thresholds per channel in the
            // device descriptor.
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[0], 0);
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[1], 1);
        }

        /// <summary>
        /// Looks the configuration up by position, so the channel number must equal its index in
        /// ChannelsConfigurations and the entry must be a StandardAnalogInputChannelConfiguration,
        /// or ElementAt or the cast throws. For Voltage30V with appendSignalType true, the result
        /// is the localized Voltage text followed by the enum's Description in parentheses; with
        /// false, it is only the Voltage text.
        /// </summary>
        private static string GetMeasuredValueType(byte channelNumber, IAnalogDevice device, bool appendSignalType)
        {
            var channelConfiguration = (StandardAnalogInputChannelConfiguration)device.ChannelsConfigurations.ElementAt(channelNumber);
            SignalType signalType = channelConfiguration.SignalType;
            switch (signalType)
            {
                case SignalType.Voltage10V:
                case SignalType.Voltage10VMu:
                case SignalType.Voltage30V:
                case SignalType.Voltage30VMu:

                    if (appendSignalType)
                    {
                        return LocalizableStrings.GetValue(LocalizableStrings.Messages, "Voltage") + " (" + channelConfiguration.SignalType.ExtractAttributeFromEnumValue<DescriptionAttribute>().Description + ")";
                    }

                    return LocalizableStrings.GetValue(LocalizableStrings.Messages, "Voltage");

                case SignalType.Current10mA:
                case SignalType.Current10mAMu:
                    if (appendSignalType)
                    {
                        return LocalizableStrings.GetValue(LocalizableStrings.Messages, "Current") + " (" + channelConfiguration.SignalType.ExtractAttributeFromEnumValue<DescriptionAttribute>().Description + ")";
                    }

                    return LocalizableStrings.GetValue(LocalizableStrings.Messages, "Current");

                case SignalType.Resistance:
                    if (appendSignalType)
                    {
                        return LocalizableStrings.GetValue(LocalizableStrings.Messages, "Resistance") + " (" + channelConfiguration.SignalType.ExtractAttributeFromEnumValue<DescriptionAttribute>().Description + ")";
                    }

                    return LocalizableStrings.GetValue(LocalizableStrings.Messages, "Resistance");

                case SignalType.FloatingPointInterrogation:
                    // This label comes from the shared analog-device strings and ignores
                    // appendSignalType.
                    return LocalizableStrings.GetValue(lanleLor.AnalogDevice.Localization.LocalizableStrings.Messages, "FloatingPointInterrogation");

                default:
                    // Temperature sensor types land here, so this method must not be called for
                    // them.
                    throw new ArgumentException("Not supported signal type " + channelConfiguration.SignalType);
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Device.ScheduleAnalogInputDataRefresh(ChannelNumber);
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Aes.Help.AesHelpCurrentVoltageResistance_{0}.html"));
        }
    }
}
