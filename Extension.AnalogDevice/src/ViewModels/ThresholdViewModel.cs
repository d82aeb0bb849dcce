/*
 * Holds the display and write state for one of a channel's thresholds. On construction it reads
 * the allowed min/max range from IChannelInformation and the in-use status from the channel's
 * threshold configuration. Later, Fill with ThresholdData updates the current lower and upper
 * values and which limit is crossed, decoding raw bytes with the device's conversion service. The
 * two write commands go the other way: they descale the value handed to them and send it to the
 * device for this channel and threshold number. Status drives ThresholdParametersVisibility, so
 * enabling a threshold is what reveals its parameters.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;
using ThresholdPosition = lanleLor.AnalogDevice.Model.ThresholdPosition;

namespace lanleLor.AnalogDevice.ViewModels
{
    /// <summary>
    /// Bundles the eight header texts for a channel's two thresholds; the parameterless constructor
    /// allows filling them with an object initializer instead.
    /// </summary>
    public class ThresholdLabels
    {
        public ThresholdLabels(string thresholdValue1LowerLimitLabel, string thresholdValue1LowerLimitFallsBelowHeader,
            string thresholdValue1UpperLimitLabel, string thresholdValue1UpperLimitExceedsHeader,
            string thresholdValue2LowerLimitLabel, string thresholdValue2LowerLimitFallsBelowHeader,
            string thresholdValue2UpperLimitLabel, string thresholdValue2UpperLimitExceedsHeader)
        {
            ThresholdValue1LowerLimitLabel = thresholdValue1LowerLimitLabel;
            ThresholdValue1LowerLimitFallsBelowHeader = thresholdValue1LowerLimitFallsBelowHeader;
            ThresholdValue1UpperLimitLabel = thresholdValue1UpperLimitLabel;
            ThresholdValue1UpperLimitExceedsHeader = thresholdValue1UpperLimitExceedsHeader;

            ThresholdValue2LowerLimitLabel = thresholdValue2LowerLimitLabel;
            ThresholdValue2LowerLimitFallsBelowHeader = thresholdValue2LowerLimitFallsBelowHeader;
            ThresholdValue2UpperLimitLabel = thresholdValue2UpperLimitLabel;
            ThresholdValue2UpperLimitExceedsHeader = thresholdValue2UpperLimitExceedsHeader;
        }

        public ThresholdLabels()
        {
        }

        public string ThresholdValue1LowerLimitLabel { get; set; }
        public string ThresholdValue1LowerLimitFallsBelowHeader { get; set; }
        public string ThresholdValue1UpperLimitLabel { get; set; }
        public string ThresholdValue1UpperLimitExceedsHeader { get; set; }

        public string ThresholdValue2LowerLimitLabel { get; set; }
        public string ThresholdValue2LowerLimitFallsBelowHeader { get; set; }
        public string ThresholdValue2UpperLimitLabel { get; set; }
        public string ThresholdValue2UpperLimitExceedsHeader { get; set; }

    }
    public class ThresholdViewModel : ViewModelBase
    {
        private readonly IAnalogDevice _device;
        private string _lowerLimitValueHeader;
        private string _lowerLimitFallsBelowHeader;
        private string _upperLimitValueHeader;
        private string _upperLimitExceedsHeader;
        private string _unit;
        private Status _status;
        private Status _lowerLimitStatus;
        private Status _upperLimitStatus;
        private float _lowerThresholdLimit;
        private float _upperThresholdLimit;
        private float _lowerThresholdValue;
        private float _upperThresholdValue;
        private float _newLowerThresholdValue;
        private float _newUpperThresholdValue;
        private Visibility _thresholdParametersVisibility;
        private readonly ChannelConfiguration _channelConfiguration;

        public float Step { get; set; }
        public byte ThresholdNumber { get; }

        public string Unit
        {
            get { return _unit; }
            set
            {
                _unit = value;
                OnPropertyChanged("Unit");
            }
        }

        public Status Status
        {
            get { return _status; }
            set
            {
                _status = value; 
                // Visibility is updated before the Status notification, so a bound view sees
                // matching values; only Enabled shows the parameters, and every other status
                // collapses them.
                ThresholdParametersVisibility = (value == Status.Enabled ? Visibility.Visible : Visibility.Collapsed);
                OnPropertyChanged("Status");
            }
        }

        public float LowerThresholdLimit
        {
            get { return _lowerThresholdLimit; }
            set
            {
                _lowerThresholdLimit = value;
                OnPropertyChanged("LowerThresholdLimit");
            }
        }

        public float UpperThresholdLimit
        {
            get { return _upperThresholdLimit; }
            set
            {
                _upperThresholdLimit = value;

                OnPropertyChanged("UpperThresholdLimit");
            }
        }

        public float LowerThresholdValue
        {
            get { return _lowerThresholdValue; }
            set
            {
                _lowerThresholdValue = value;

                OnPropertyChanged("LowerThresholdValue");
            }
        }

        public float NewLowerThresholdValue
        {
            get { return _newLowerThresholdValue; }
            set
            {
                _newLowerThresholdValue = value; 
                OnPropertyChanged("NewLowerThresholdValue");

            }
        }

        public float UpperThresholdValue
        {
            get { return _upperThresholdValue; }
            set
            {
                _upperThresholdValue = value;
                OnPropertyChanged("UpperThresholdValue");
            }
        }

        public float NewUpperThresholdValue
        {
            get { return _newUpperThresholdValue; }
            set 
            {
                _newUpperThresholdValue = value;
                OnPropertyChanged("NewUpperThresholdValue");
            }
        }

        public Visibility ThresholdParametersVisibility
        {
            get { return _thresholdParametersVisibility; }
            set { _thresholdParametersVisibility = value; OnPropertyChanged("ThresholdParametersVisibility"); }
        }

        public string LowerLimitValueHeader
        {
            get { return _lowerLimitValueHeader; }
            set
            {
                _lowerLimitValueHeader = value;
                OnPropertyChanged("LowerLimitValueHeader");
            }
        }

        public string LowerLimitFallsBelowHeader
        {
            get { return _lowerLimitFallsBelowHeader; }
            set
            {
                _lowerLimitFallsBelowHeader = value;
                OnPropertyChanged("LowerLimitFallsBelowHeader");
            }
        }

        public string UpperLimitValueHeader
        {
            get { return _upperLimitValueHeader; }
            set
            {
                _upperLimitValueHeader = value;
                OnPropertyChanged("UpperLimitValueHeader");
            }
        }

        public string UpperLimitExceedsHeader
        {
            get { return _upperLimitExceedsHeader; }
            set
            {
                _upperLimitExceedsHeader = value;
                OnPropertyChanged("UpperLimitExceedsHeader");
            }
        }

        public Status LowerLimitStatus
        {
            get { return _lowerLimitStatus; }
            set
            {
                _lowerLimitStatus = value; 
                OnPropertyChanged("LowerLimitStatus");
            }
        }

        public Status UpperLimitStatus
        {
            get { return _upperLimitStatus; }
            set 
            { 
                _upperLimitStatus = value;
                OnPropertyChanged("UpperLimitStatus");
            }
        }


        public ICommand WriteLowerThresholdValue { get; }

        public ICommand WriteUpperThresholdValue { get; }

        public ThresholdViewModel(IAnalogDevice device, ChannelConfiguration channelConfiguration, byte thresholdNumber, IChannelInformation thresholdInformation, string unit)
        {
            _device = device;
            Unit = unit;
            _channelConfiguration = channelConfiguration;
            ThresholdNumber = thresholdNumber;
            // Starts Disabled so the parameters stay collapsed until Fill below finds the
            // threshold in use; if the configuration entry is null, it stays Disabled.
            Status = Status.Disabled;
            WriteLowerThresholdValue = new DelegateBasedCommand<object>(WriteLowerThresholdValueLogic);
            WriteUpperThresholdValue = new DelegateBasedCommand<object>(WriteUpperThresholdValueLogic);
            // Item1 is taken as the lower and Item2 as the upper permitted limit for this channel
            // and threshold; the range is queried once per limit and cast to float.
            LowerThresholdLimit = (float)(thresholdInformation.GetMinMaxValuesForThreshold(_channelConfiguration.ChannelNumber, thresholdNumber)).Item1;
            UpperThresholdLimit = (float)(thresholdInformation.GetMinMaxValuesForThreshold(_channelConfiguration.ChannelNumber, thresholdNumber)).Item2;
            // thresholdNumber indexes ThresholdConfigurations directly, so it must be below that
            // collection's count.
            Fill(channelConfiguration.ThresholdConfigurations[thresholdNumber]);
        }

        /// <summary>
        /// Command handler that passes the command parameter to DescaleThresholdValue for this
        /// channel, and Convert.ChangeType then produces an int. If the descaled value is floating,
        /// this rounds to the nearest value with ties to even (2.5 gives 2, 3.5 gives 4), and it
        /// throws OverflowException outside the int range.
        /// </summary>
        public void WriteLowerThresholdValueLogic(object parameter)
        {
            var lowerThresholdValueToWrite = (int)Convert.ChangeType(_device.ScallingService.DescaleThresholdValue(_channelConfiguration.ChannelNumber, parameter), typeof(int));
            _device.SetThresholdValue(_channelConfiguration.ChannelNumber, ThresholdNumber, ThresholdPosition.Lower, lowerThresholdValueToWrite, _channelConfiguration.ObjectDataType);
        }

        /// <summary>
        /// Same path as the lower write, differing only in ThresholdPosition.Upper.
        /// </summary>
        public void WriteUpperThresholdValueLogic(object parameter)
        {
            var upperThresholdValueToWrite = (int)Convert.ChangeType(_device.ScallingService.DescaleThresholdValue(_channelConfiguration.ChannelNumber, parameter), typeof(int));
            _device.SetThresholdValue(_channelConfiguration.ChannelNumber, ThresholdNumber, ThresholdPosition.Upper, upperThresholdValueToWrite, _channelConfiguration.ObjectDataType);
        }

        /// <summary>
        /// Updates only the in-use status; a null configuration leaves the current Status
        /// unchanged.
        /// </summary>
        public void Fill(ThresholdConfiguration thresholdConfiguration)
        {
            if (thresholdConfiguration != null)
            {
                Status = thresholdConfiguration.ThresholdInUse.ToStatus();
            }
        }

        public void Fill(ThresholdData data, ChannelConfiguration channelConfiguration)
        {
            // Incomplete data is ignored as a whole, so the values and limit states keep their
            // last shown values instead of being partly updated.
            if(data == null || data.LowerTresholdValue == null || data.UpperTresholdValue == null)
            {
                return;
            }
            // Raw bytes are decoded according to the channel's ObjectDataType and then forced to
            // float for display, whatever numeric type the conversion service returns.
            var lowerValue =(float)Convert.ChangeType(_device.ConversionService.ConvertBytesToValue(data.LowerTresholdValue, channelConfiguration.ObjectDataType), typeof(float));

            var upperValue =(float)Convert.ChangeType(_device.ConversionService.ConvertBytesToValue(data.UpperTresholdValue, channelConfiguration.ObjectDataType), typeof(float));

            LowerThresholdValue = lowerValue;
            UpperThresholdValue = upperValue;
            // The two states are exclusive: Undershot makes only the lower limit Active, Overshot
            // makes only the upper limit Active, and any other state sets both to Disabled.
            LowerLimitStatus = data.ThresholdState == AnalogThresholdState.Undershot ? Status.Active : Status.Disabled;
            UpperLimitStatus = data.ThresholdState == AnalogThresholdState.Overshot ? Status.Active : Status.Disabled;
        }
    }
}
