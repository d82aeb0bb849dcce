/*
 * Collects the descriptive settings of one standard analog input channel for display: the sensor
 * output text, the lower and upper measuring limits, and the output values sent at those limits.
 * Everything is read once in the constructor from the device's channel configurations. The
 * properties only raise change notifications and never write anything back to the device.
 */
using System.ComponentModel;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class SensorsCustomDataViewModel : TabItemViewModelBase
    {
        #region members

        private string _sensorOutput;
        private int _lowerMeasuringLimit;
        private int _outputValueToBeSentForLowerMeasuringLimit;
        private int _upperMeasuringLimit;
        private int _outputValueToBeSentForUpperMeasuringLimit;

        #endregion

        #region Properties

        public string SensorOutput
        {
            get => _sensorOutput;
            set
            {
                _sensorOutput = value;
                OnPropertyChanged(nameof(SensorOutput));
            }
        }
        public int LowerMeasuringLimit
        {
            get => _lowerMeasuringLimit;
            set
            {
                _lowerMeasuringLimit = value;
                OnPropertyChanged(nameof(LowerMeasuringLimit));
            }
        }
        public int OutputValueToBeSentForLowerMeasuringLimit
        {
            get => _outputValueToBeSentForLowerMeasuringLimit;
            set
            {
                _outputValueToBeSentForLowerMeasuringLimit = value;
                OnPropertyChanged(nameof(OutputValueToBeSentForLowerMeasuringLimit));
            }
        }
        public int UpperMeasuringLimit
        {
            get => _upperMeasuringLimit;
            set
            {
                _upperMeasuringLimit = value;
                OnPropertyChanged(nameof(UpperMeasuringLimit));
            }
        }
        public int OutputValueToBeSentForUpperMeasuringLimit
        {
            get => _outputValueToBeSentForUpperMeasuringLimit;
            set
            {
                _outputValueToBeSentForUpperMeasuringLimit = value;
                OnPropertyChanged(nameof(OutputValueToBeSentForUpperMeasuringLimit));
            }
        }

        #endregion

        public SensorsCustomDataViewModel(IAnalogDevice model, byte channelNumber)
        {
            // channelNumber is used as a position in ChannelsConfigurations, not matched against
            // each configuration's ChannelNumber. The entry must be a
            // StandardAnalogInputChannelConfiguration, or the cast throws InvalidCastException.
            var channelConfig = (StandardAnalogInputChannelConfiguration)model.ChannelsConfigurations.ElementAt(channelNumber);

            // The shown text comes from the DescriptionAttribute on the SignalType enum member.
            SensorOutput = ReflectionUtils
                            .ExtractAttributeFromEnumValue<DescriptionAttribute>(channelConfig.SignalType)
                            .Description;

            LowerMeasuringLimit = channelConfig.LowerLimit;
            UpperMeasuringLimit = channelConfig.UpperLimit;

            // For floating-point object types, the stored output values are multiplied by the
            // channel's ScaleFactor and cast to int, which drops any fractional part toward zero.
            // For example, a product of 12.7 becomes 12 and -12.7 becomes -12. Integer types are
            // shown unchanged.
            if (AnalogDevice.Utils.IsFloatingPointType(channelConfig.ObjectDataType))
            {                
                OutputValueToBeSentForLowerMeasuringLimit = (int)(channelConfig.OutputValueAtLowerLimit*model.ChannelsConfigurations.ElementAt(channelNumber).ScaleFactor);
                OutputValueToBeSentForUpperMeasuringLimit = (int)(channelConfig.OutputValueAtUpperLimit*model.ChannelsConfigurations.ElementAt(channelNumber).ScaleFactor);
            }
            else
            {
                OutputValueToBeSentForLowerMeasuringLimit = channelConfig.OutputValueAtLowerLimit;
                OutputValueToBeSentForUpperMeasuringLimit = channelConfig.OutputValueAtUpperLimit;
            }
        }
    }
}
