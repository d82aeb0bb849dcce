/*
 * Channel view models that own exactly two ThresholdViewModels, for threshold numbers 0 and 1, and
 * route device updates to them. Channel-level calls go to the base class first; then the matching
 * threshold is updated through its ThresholdNumber. Threshold data for other channels is dropped.
 * The constructors differ only in how much of the thresholds' labeling and unit they set, and the
 * border variant also shows the sensor error area and hides the info area.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.ViewModels;
using System.Linq;
using System.Windows;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class ChannelWithThresholdsViewModel : ChannelViewModelBase
    {
        public ThresholdViewModel[] Thresholds { get; private set; }

        public ChannelWithThresholdsViewModel(ChannelConfiguration channelConfiguration,
           IAnalogDevice device) : base(channelConfiguration, device)
        {
            InitializeThresholdViewModels(channelConfiguration);
        }

        /// <summary>
        /// The only constructor that applies custom headers and a unit; the others leave the
        /// headers unset and the unit empty.
        /// </summary>
        public ChannelWithThresholdsViewModel(
            ChannelConfiguration channelConfiguration,
            string caption,
            string valueName,
            ThresholdLabels labels,
            IAnalogDevice device,
            string unit = "") : base(channelConfiguration, device)
        {
            Caption = caption;
            ValueName = valueName;

            // Object initializers run after each ThresholdViewModel constructor, so Caption and
            // the headers are set after the threshold has already read its limits and in-use
            // status.
            Thresholds = new[]
                         {
                             new ThresholdViewModel(device, channelConfiguration, 0, device.ChannelInformation, unit)
                             {
                                 Caption = LocalizableStrings.Messages["ThresholdValue1"].ToString(),
                                 LowerLimitValueHeader = labels.ThresholdValue1LowerLimitLabel,
                                 LowerLimitFallsBelowHeader = labels.ThresholdValue1LowerLimitFallsBelowHeader,
                                 UpperLimitValueHeader = labels.ThresholdValue1UpperLimitLabel,
                                 UpperLimitExceedsHeader = labels.ThresholdValue1UpperLimitExceedsHeader
                             },
                             new ThresholdViewModel(device, channelConfiguration, 1, device.ChannelInformation, unit)
                             {
                                 Caption = LocalizableStrings.Messages["ThresholdValue2"].ToString(),
                                 LowerLimitValueHeader = labels.ThresholdValue2LowerLimitLabel,
                                 LowerLimitFallsBelowHeader = labels.ThresholdValue2LowerLimitFallsBelowHeader,
                                 UpperLimitValueHeader = labels.ThresholdValue2UpperLimitLabel,
                                 UpperLimitExceedsHeader = labels.ThresholdValue2UpperLimitExceedsHeader
                             }
                         };

        }

        public ChannelWithThresholdsViewModel(
            ChannelConfiguration channelConfiguration,
            string caption,
            IAnalogDevice device) : base(channelConfiguration, device)
        {
            Caption = caption;
            InitializeThresholdViewModels(channelConfiguration);
        }

        /// <summary>
        /// Threshold numbers at or beyond the array length are ignored here, while
        /// ApplyThresholdConfiguration requires 0 or 1.
        /// </summary>
        public void Fill(ThresholdConfiguration parser)
        {
            if(parser.ThresholdNumber >= Thresholds.Length)return;
            Thresholds[parser.ThresholdNumber].Fill(parser);
        }

        /// <summary>
        /// Replaces the Thresholds array with two new view models, dropping any earlier ones and
        /// their state; both get the default numbered captions, no headers and an empty unit.
        /// </summary>
        public void InitializeThresholdViewModels(ChannelConfiguration channelConfiguration)
        {
            Thresholds = new[]
                         {
                             new ThresholdViewModel(Device, channelConfiguration, 0, Device.ChannelInformation, string.Empty)
                             {
                                 Caption = LocalizableStrings.Messages["ThresholdValue1"].ToString()
                             },
                             new ThresholdViewModel(Device, channelConfiguration, 1, Device.ChannelInformation, string.Empty)
                             {
                                 Caption = LocalizableStrings.Messages["ThresholdValue2"].ToString()
                             }
                         };
        }

        /// <summary>
        /// The base state is switched first, then each threshold's IsEnabled follows the same flag,
        /// so thresholds are enabled only in configuration mode.
        /// </summary>
        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            base.SetConfigurationMode(isConfigurationModeEnabled);
            foreach (var thresholdViewModel in Thresholds)
            {
                thresholdViewModel.IsEnabled = isConfigurationModeEnabled;
            }
        }

        public override void ApplyThresholdConfiguration(ChannelInstance channelInstance)
        {
            base.ApplyThresholdConfiguration(channelInstance);

            // Channel-level in-use flags overwrite any Status that a per-threshold configuration
            // set earlier, so whichever is applied last wins.
            Thresholds[0].Status = channelInstance.ChannelTreshold1InUse.ToStatus();
            Thresholds[1].Status = channelInstance.ChannelTreshold2InUse.ToStatus();
        }

        public override void ApplyThresholdConfiguration(ThresholdConfiguration thresholdConfiguration)
        {
            // A null configuration is ignored; otherwise ThresholdNumber must be 0 or 1, or
            // indexing throws IndexOutOfRangeException.
            if (thresholdConfiguration == null) return;
            Thresholds[thresholdConfiguration.ThresholdNumber].Fill(thresholdConfiguration);
        }

        public override void ApplyThresholdData(ThresholdData thresholdData)
        {
            // Data for another channel returns before the base class or any threshold is touched.
            if (thresholdData.ChannelIndex != ChannelNumber) return;

            base.ApplyThresholdData(thresholdData);

            // The channel's own configuration supplies the ObjectDataType used to decode the raw
            // values; ThresholdNumber must be 0 or 1.
            Thresholds[thresholdData.ThresholdNumber].Fill(thresholdData, ChannelConfiguration);
        }

    }

    /// <summary>
    /// Same thresholds as its base, with the sensor error area visible and the info area collapsed;
    /// both constructors set these after the base constructor has built the thresholds.
    /// </summary>
    public class ChannelWithThresholdsWithBorderViewModel : ChannelWithThresholdsViewModel
    {
        protected Base.Interfaces.IHelpDisplayer HelpDisplayer { get; set; }
        
        public Visibility InfoVisibility { get; set; }
        public Base.ViewModels.ViewModelBase InfoViewModel { get; set; }

        public ChannelWithThresholdsWithBorderViewModel(ChannelConfiguration channelConfiguration, ThresholdLabels thresholdLabels, string caption, string valueName, IAnalogDevice device, string unit = "") : base(channelConfiguration, caption, valueName, thresholdLabels, device, unit)
        {
            SensorErrorVisibility = Visibility.Visible;
            InfoVisibility = Visibility.Collapsed;
        }

        public ChannelWithThresholdsWithBorderViewModel(ChannelConfiguration channelConfiguration, string caption, IAnalogDevice device) : base(channelConfiguration, caption, device)
        {
            SensorErrorVisibility = Visibility.Visible;
            InfoVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// For model-based devices: the channel's configuration is taken from the model, and the
        /// model stands as the device through an AnalogDeviceModelAdapter.
        /// </summary>
        public ChannelWithThresholdsWithBorderViewModel(ThresholdLabels thresholdLabels, byte channelNumber, string caption, string valueName, IAnalogDeviceModel deviceModel, Services.ServicesPack servicesPack, string unit = "")
            : this(deviceModel.ChannelsConfigurations.ElementAt(channelNumber), thresholdLabels, caption, valueName, new AnalogDeviceModelAdapter(deviceModel, servicesPack), unit)
        {
        }

        public ChannelWithThresholdsWithBorderViewModel(byte channelNumber, string caption, Services.ServicesPack servicesPack, IAnalogDeviceModel deviceModel)
            : this(deviceModel.ChannelsConfigurations.ElementAt(channelNumber), caption, new AnalogDeviceModelAdapter(deviceModel, servicesPack))
        {
        }

        /// <summary>
        /// Applies the generic limit headers and a numbered caption: index 0 reads key
        /// ThresholdValue1 and index 1 reads ThresholdValue2. The parentheses make this addition,
        /// since without them string concatenation would give ThresholdValue01.
        /// </summary>
        protected virtual void InitializeValueWithThresholdAndMinMaxViewModel(ThresholdViewModel viewModel, int index)
        {
            viewModel.Caption = LocalizableStrings.Messages["ThresholdValue" + (index + 1)].ToString();
            viewModel.LowerLimitValueHeader = LocalizableStrings.Messages["LowerLimit"].ToString();
            viewModel.LowerLimitFallsBelowHeader = LocalizableStrings.Messages["LowerLimitFallsBelow"].ToString();
            viewModel.UpperLimitValueHeader = LocalizableStrings.Messages["UpperLimit"].ToString();
            viewModel.UpperLimitExceedsHeader = LocalizableStrings.Messages["UpperLimitExceeds"].ToString();
        }

    }
}
