/*
 * Holds the shared view-model state for one analog input channel: the value last received from the
 * device, its unit, the override and out-of-range statuses, the two threshold statuses, and Write
 * and Clear commands that send or reset the channel value. The constructor builds an editable
 * value view model through ValueViewModelFactory, using the channel's object data type and
 * declared min/max range. It also reads the initial threshold statuses from the configuration and
 * subscribes to device threshold updates. Incoming ChannelData is filtered by channel, then
 * decoded and scaled by the device services. The result is pushed into the editable value and the
 * status properties, which raise change notifications for binding. ApplyThresholdData is empty
 * here and is the hook for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.ViewModels;
using JetBrains.Annotations;

namespace lanleLor.AnalogDevice.ViewModels
{
    public abstract class ChannelViewModelBase : TabItemViewModelBase, IChannelAssociatedElement
    {
        #region members

        /// <summary>
        /// Placeholder shown until the first ChannelData for this channel arrives; after that it
        /// holds the boxed typed value returned by the conversion service.
        /// </summary>
        private object _realValue = "-";
        private string _unit = string.Empty;
        private lanleLor.Base.Status _inputSignalOverwritten;
        private lanleLor.Base.Status _objectValueOverwritten;
        private lanleLor.Base.Status _outOfRange;
        private ValueViewModelBase _value;
        private string _valueName;
        private Status _thresholdValue1Status;
        private Status _thresholdValue2Status;
        private object _customData;
        private Visibility _customDataVisibility;

        protected readonly IAnalogDevice Device;

        private readonly ValueViewModelFactory _valueViewModelFactory = new ValueViewModelFactory();

        #endregion

        #region properties

        /// <summary>
        /// Configuration the channel was built from; its ObjectDataType decides how raw bytes are
        /// decoded in ApplyChannelData and which editor type Value gets.
        /// </summary>
        public ChannelConfiguration ChannelConfiguration { get; protected set; }

        public byte ChannelNumber { get; }

        /// <summary>
        /// Title of the value when selecting editable
        /// </summary>
        public string ValueName
        {
            get => _valueName;
            // Setting the name also writes the caption into the current Value view model, so Value
            // has to be assigned first; a null name leaves an empty caption.
            set
            {
                _valueName = value;
                Value.Caption = value ?? "";
                OnPropertyChanged(nameof(ValueName));
            }
        }

        /// <summary>
        /// Value currently received from device - may be displayed in the view directly
        /// </summary>
        public object RealValue
        {
            get => _realValue;
            set
            {
                _realValue = value;
                OnPropertyChanged("RealValue");
            }
        }

        public string Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                OnPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Value currently received from device formatted to fit in edit output view (6 digits)
        /// </summary>
        public ValueViewModelBase Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public Status InputsignalOverwritten
        {
            get => _inputSignalOverwritten;
            set
            {
                _inputSignalOverwritten = value;
                OnPropertyChanged("InputsignalOverwritten");
            }
        }

        public Status ObjectValueOverwritten
        {
            get => _objectValueOverwritten;
            set
            {
                _objectValueOverwritten = value;
                OnPropertyChanged("ObjectValueOverwritten");
            }
        }

        public Status OutOfRange
        {
            get => _outOfRange;
            set
            {
                _outOfRange = value;
                OnPropertyChanged("OutOfRange");
            }
        }

        /// <summary>
        /// Plain property without change notification; it is filled once in the constructor from
        /// the localized messages.
        /// </summary>
        public string OutOfRangeLabel { get; set; }

        public Status ThresholdValue1Status
        {
            get => _thresholdValue1Status;
            set
            {
                _thresholdValue1Status = value;
                OnPropertyChanged("ThresholdValue1Status");
            }
        }

        public Status ThresholdValue2Status
        {
            get => _thresholdValue2Status;
            set
            {
                _thresholdValue2Status = value;
                OnPropertyChanged("ThresholdValue2Status");
            }
        }

        public object CustomData
        {
            get => _customData;
            set
            {
                _customData = value;
                OnPropertyChanged(nameof(CustomData));
            }
        }

        public Visibility CustomDataVisibility
        {
            get => _customDataVisibility;
            set
            {
                _customDataVisibility = value;
                OnPropertyChanged(nameof(CustomDataVisibility));
            }
        }

        public Visibility SensorErrorVisibility { get; protected set; }

        #endregion

        #region methods

        protected ChannelViewModelBase([NotNull] ChannelConfiguration channelConfiguration, IAnalogDevice device)
        {
            ChannelNumber = channelConfiguration.ChannelNumber;
            ChannelConfiguration = channelConfiguration;
            Device = device;
            // The handler forwards every threshold update the device raises, for any channel, to
            // ApplyThresholdData, so overrides have to check the channel themselves.
            Device.ThresholdDataUpdatedEvent += DeviceThresholdDataUpdatedEvent;
            // The editor type follows the object data type: integer types get an int editor, float
            // types a double editor, and Irrelevant yields null. The channel's declared min/max
            // becomes the editor's range.
            Value = _valueViewModelFactory.CreateValueViewModel(channelConfiguration.ChannelNumber, device , channelConfiguration.ObjectDataType, device.ChannelInformation.GetDeclaredMinMaxValuesForChannel(channelConfiguration.ChannelNumber));

            OutOfRangeLabel = LocalizableStrings.Messages["OutOfRange"].ToString();
            // Write sends a double to the device for this channel; Clear resets this channel's
            // value on the device.
            Write = new DelegateBasedCommand<double>(val => device.SetAnalogInputValue(ChannelNumber, val));
            Clear = new DelegateBasedCommand(() => device.ResetAnalogInputValue(ChannelNumber));

            // Each threshold slot is read only if the array is long enough and the entry is not
            // null. For example, a one-element array sets only ThresholdValue1Status, and the
            // second status keeps its default until an ApplyThresholdConfiguration overload sets
            // it.
            if (channelConfiguration.ThresholdConfigurations.Length > 0 && channelConfiguration.ThresholdConfigurations[0] != null)
            {
                ThresholdValue1Status = channelConfiguration.ThresholdConfigurations[0].ThresholdInUse == AnalogInstanceUse.InUse
                    ? Status.Ok
                    : Status.NotAvailable;
            }

            if (channelConfiguration.ThresholdConfigurations.Length > 1 && channelConfiguration.ThresholdConfigurations[1] != null)
            {
                ThresholdValue2Status = channelConfiguration.ThresholdConfigurations[1].ThresholdInUse == AnalogInstanceUse.InUse
                    ? Status.Ok
                    : Status.NotAvailable;
            }
        }

        private void DeviceThresholdDataUpdatedEvent(object sender, EventArgs<ThresholdData> e)
        {
            ApplyThresholdData(e.Data);
        }

        #endregion


        public ICommand Write { get; }

        public ICommand Clear { get; }

        /// <summary>
        /// Configuration mode decides whether the user can edit the value. Value is null for the
        /// Irrelevant data type, and then nothing happens.
        /// </summary>
        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            if (Value != null)
            {
                Value.IsEnabled = isConfigurationModeEnabled;
            }
        }

        /// <summary>
        /// Maps the Yes/No in-use flags of a ChannelInstance to Ok or NotAvailable for both
        /// threshold slots at once.
        /// </summary>
        public virtual void ApplyThresholdConfiguration(ChannelInstance channelInstance)
        {
            ThresholdValue1Status = channelInstance.ChannelTreshold1InUse == AnalogNoYes.Yes
                 ? Status.Ok
                 : Status.NotAvailable;
            ThresholdValue2Status = channelInstance.ChannelTreshold2InUse == AnalogNoYes.Yes
                  ? Status.Ok
                  : Status.NotAvailable;
        }

        /// <summary>
        /// ThresholdNumber is zero-based: 0 updates the first status, 1 the second, and any other
        /// number is ignored.
        /// </summary>
        public virtual void ApplyThresholdConfiguration(ThresholdConfiguration thresholdConfiguration)
        {
            if (thresholdConfiguration.ThresholdNumber == 0)
            {
                ThresholdValue1Status = thresholdConfiguration.ThresholdInUse.ToStatus();
            }
            else if (thresholdConfiguration.ThresholdNumber == 1)
            {
                ThresholdValue2Status = thresholdConfiguration.ThresholdInUse.ToStatus();
            }
        }

        /// <summary>
        /// Empty here; it is called for every threshold update from the device, so subclasses that
        /// show threshold values override it.
        /// </summary>
        public virtual void ApplyThresholdData(ThresholdData thresholdData)
        {
        }

        public virtual void ApplyChannelData(ChannelData channelData)
        {
            // Data for another channel, or data without an object value, is ignored, so callers
            // can hand over data for any channel and only the matching one updates.
            if (ChannelNumber != channelData.Channel || channelData.ObjectValue == null)
            {
                return;
            }
            // The raw bytes are decoded by the configured data type, then the scaling service maps
            // the result for this channel. The scaled value goes to the editor, while RealValue
            // gets the unscaled value from a second decode of the same bytes.
            var rawValue = Device.ConversionService.ConvertBytesToValue(channelData.ObjectValue, this.ChannelConfiguration.ObjectDataType);
            var scaledValue = Device.ScallingService.ScaleChannelValue(this.ChannelNumber, rawValue, this.ChannelConfiguration);
            
            RefreshValue(scaledValue);
            RealValue = Device.ConversionService.ConvertBytesToValue(channelData.ObjectValue, this.ChannelConfiguration.ObjectDataType);
            // An active override flag shows as Warn and an out-of-range error as Error; every
            // other case shows NotAvailable.
            InputsignalOverwritten = channelData.InputSingalOverwritten == AnalogNoYes.Yes ? lanleLor.Base.Status.Warn : Status.NotAvailable;
            ObjectValueOverwritten = channelData.ObjectValueOverwritten == AnalogNoYes.Yes ? lanleLor.Base.Status.Warn : Status.NotAvailable;
            OutOfRange = channelData.OutOfRange == AnalogError.Error ? lanleLor.Base.Status.Error : Status.NotAvailable;
        }

        /// <summary>
        /// This channel is tied to exactly one analog input, its own number.
        /// </summary>
        public IEnumerable<byte> GetAssociatedAnalogInputChannels()
        {
            yield return this.ChannelNumber;
        }

        /// <summary>
        /// Pushes a new device value into the editor. Double editors always take it; int editors
        /// take it only while the user has no unsent edit, so cyclic refreshes do not overwrite
        /// typed input. Any other editor, including null, is left unchanged.
        /// </summary>
        private void RefreshValue(object value)
        {
            if (_value is EditableDoubleOutputViewModel doubleValue)
            {
                doubleValue.SetValue(value);
                return;
            }
            if (_value is EditableIntOutputViewModel intValue)
            {
                if (!intValue.ValueViewModel.IsValueModified)
                {
                    intValue.SetValue(value);
                }
            }
        }
    }
}
