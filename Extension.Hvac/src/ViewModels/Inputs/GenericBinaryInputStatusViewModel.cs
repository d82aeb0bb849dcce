/*
 * Shows and drives one binary-style input: window contacts, dew-point and level sensors, switch
 * sensors and plain binary inputs. The constructor resolves localized texts, reads the input's
 * configuration and builds On/Off commands whose raw values depend on the input type; if a lookup
 * or cast throws, English fallback texts are used. Each later InputStatusReceived message for this
 * channel and input updates Status and RenderedStatus through a per-type mapping. Dispose detaches
 * the handler that the constructor attaches.
 */
using lanleLor.Base;
using System;
using System.Linq;
using lanleLor.Utils;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Inputs;
using System.Windows;

namespace Extension.Hvac.ViewModels.Inputs
{
    public class GenericBinaryInputStatusViewModel : InputViewModelBase
    {
        private Status _status;
        private readonly InputType _inputType;
        private readonly IHvacDevice _device;
        private string _renderedStatus;
        /// <summary>
        /// These texts are static, so all instances share them, and every new instance's
        /// constructor overwrites them for all the others.
        /// </summary>
        private static string _openedString;
        private static string _closedString;
        private static string _dewPointReached;
        private static string _dewPointNotReached;
        private static string _levelReached;
        private static string _levelNotReached;

        /// <summary>
        /// This property and StatusVisibility are set only in the constructor and raise no change
        /// notification. When left unset they hold Visible, the zero value of Visibility.
        /// </summary>
        public Visibility ActiveWhenVisibility { get; private set; }
        public Visibility StatusVisibility { get; private set; }
        public Status Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string OnCommandString { get; }
        public string OffCommandString { get;}

        public System.Windows.Input.ICommand OnCommand { get; }
        public System.Windows.Input.ICommand OffCommand { get; }

        public System.Windows.Input.ICommand ResetCommand { get; }
        public ReactionEvent ReactionOn0 { get; }
        public ReactionEvent ReactionOn1 { get; }
        public string ReactionOn0Rendered { get; }
        public string ReactionOn1Rendered { get; }

        /// <summary>
        /// Made Visible only for switch sensors, whose reaction events are shown.
        /// </summary>
        public Visibility ConfigurationVisibility { get; private set; } = Visibility.Collapsed;
        public string RenderedStatus
        {
            get { return _renderedStatus; }
            private set
            {
                _renderedStatus = value;
                OnPropertyChanged(nameof(RenderedStatus));
            }
        }

        private string _activeWhenRendered;
        public string ActiveWhenRendered
        {
            get { return _activeWhenRendered; }
            private set
            {
                _activeWhenRendered = value;
                OnPropertyChanged(nameof(ActiveWhenRendered));
            }
        }

        /// <summary>
        /// The caption uses the localized name of inputType. The handler attached here is removed
        /// by Dispose.
        /// </summary>
        public GenericBinaryInputStatusViewModel(byte channel, byte index, IHvacDevice device, InputType inputType, int numberOfInputPerChannel)
            :base(channel, index, device, LocalizableStrings.Messages[inputType.ToString()].ToString(), numberOfInputPerChannel)
        {
            _device = device;
            _inputType = inputType;
            Device.InputStatusReceived += DeviceInputStatusReceived;
            ResetCommand =  new lanleLor.Base.DelegateBasedCommand(() => { device.ResetInput(channel, index); } );
            // These locals are assigned in both the try and the catch, so they are definitely
            // assigned for the command labels set after the block.
            string unset, set, open, close;
            try
            {
                open = lanleLor.Base.Localization.LocalizableStrings.Instance["Open"];
                close = lanleLor.Base.Localization.LocalizableStrings.Instance["Close"];
                set = lanleLor.Base.Localization.LocalizableStrings.Instance["Set"];
                unset = lanleLor.Base.Localization.LocalizableStrings.Instance["Unset"];
                _openedString = lanleLor.Base.Localization.LocalizableStrings.Instance["Opened"];
                _closedString = lanleLor.Base.Localization.LocalizableStrings.Instance["Closed"];
                _dewPointReached = lanleLor.Base.Localization.LocalizableStrings.Instance["DewPointReached"];
                _dewPointNotReached = lanleLor.Base.Localization.LocalizableStrings.Instance["DewPointNotReached"];
                _levelReached = lanleLor.Base.Localization.LocalizableStrings.Instance["LevelReached"];
                _levelNotReached = lanleLor.Base.Localization.LocalizableStrings.Instance["LevelNotReached"];

                // Looked up by position; ElementAt throws for a missing channel or input, and that
                // leads to the catch.
                var inputConfiguration =
                    device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).InputConfigurations.ElementAt(
                        index);

                if (inputType == InputType.SwitchSensor)
                {
                    // The cast throws if the configured properties are not switch-sensor
                    // properties, and that also ends in the catch.
                    var switchSensorConfiguration = (SwitchSensorInputConfigurationProperties) inputConfiguration
                        .InputConfigurationProperties;
                    ReactionOn0 = switchSensorConfiguration.ReactionEvent0;
                    ReactionOn1 = switchSensorConfiguration.ReactionEvent1;

                    ReactionOn0Rendered = Render(ReactionOn0);
                    ReactionOn1Rendered = Render(ReactionOn1);
                    ConfigurationVisibility = Visibility.Visible;
                    // The status is shown only when both reactions are On or Off; any other
                    // reaction hides it.
                    StatusVisibility = CheckIfToolKnowsWhatToDo(ReactionOn0) && CheckIfToolKnowsWhatToDo(ReactionOn1)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    // Switch-sensor commands send the raw values from the configuration instead of
                    // a fixed 1 and 0.
                    OffCommand = new lanleLor.Base.DelegateBasedCommand(() =>
                        device.SwitchOffInput(channel, index, switchSensorConfiguration.GetRawValueForSwitchOff()));
                    OnCommand = new lanleLor.Base.DelegateBasedCommand(() =>
                        device.SwitchOnInput(channel, index, switchSensorConfiguration.GetRawValueForSwitchOn()));
                }
                else
                {
                    OnCommand = new lanleLor.Base.DelegateBasedCommand(() => device.SwitchOnInput(channel, index, 1));
                    OffCommand =  new lanleLor.Base.DelegateBasedCommand(() => device.SwitchOffInput(channel, index, 0));
                }

                if (inputConfiguration.InputType == InputType.SwitchSensor)
                {
                    ActiveWhenVisibility = Visibility.Collapsed;
                }
                else
                {
                    // `as` yields null for other property types, which leaves ActiveWhenRendered
                    // unset.
                    var binaryInputSensorConfiguration =
                        inputConfiguration.InputConfigurationProperties as BinaryInputSensorConfigurationProperties;
                    if (binaryInputSensorConfiguration != null)
                    {
                        ActiveWhenRendered = LocalizableStrings.Messages[binaryInputSensorConfiguration.ActiveWhen.ToString()].ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Reached when any text lookup, configuration lookup or cast above throws. The
                // shared static texts are reset for every instance here as well.
                open = "Open";
                close = "Close";
                set = "Set";
                unset = "Unset";
                _openedString = "Opened";
                _closedString = "Closed";
                _dewPointReached = "Dew point reached";
                _dewPointNotReached = "Dew point not reached";
                _levelReached = "Level reached";
                _levelNotReached = "Level not reached";
                // A non-switch input still gets 1/0 commands, and a switch sensor without commands
                // has its status hidden. Commands built before the exception are kept.
                if (OnCommand == null && inputType != InputType.SwitchSensor)
                {
                    OnCommand = new lanleLor.Base.DelegateBasedCommand(() => device.SwitchOnInput(channel, index, 1));
                    OffCommand = new lanleLor.Base.DelegateBasedCommand(() => device.SwitchOffInput(channel, index, 0));
                }
                else if (OnCommand == null)
                {
                    StatusVisibility = Visibility.Collapsed;
                }
            }

            // Binary inputs and switch sensors label their commands Set/Unset; all other types use
            // Open/Close.
            if (inputType == InputType.BinaryInput || inputType == InputType.SwitchSensor)
            {
                OnCommandString = set;
                OffCommandString = unset;
            }
            else
            {
                OnCommandString = open;
                OffCommandString = close;
            }
        }

        private void DeviceInputStatusReceived(object sender, InputStatus e)
        {
            if (e.Channel != Channel || e.InputIndex != InputIndex) return;
            // Only the first byte is read, so an empty or missing payload is ignored.
            if (e.RawData == null || e.RawData.Length < 1) return;
            ValueOverwritten = e.ValueOverwritten ? Status.Warning : Status.Ok;
            if (_inputType == InputType.DewPoint)
            {
                // DewPoint and LevelSensor treat a raw 1 as an error. WindowContact below only
                // warns: a raw 1 gives Warning with the opened text.
                Status = e.RawData[0] == 1 ? Status.Error : Status.Ok;
                RenderedStatus = e.RawData[0] == 1 ? _dewPointReached : _dewPointNotReached;
            }
            else if (_inputType == InputType.LevelSensor)
            {
                Status = e.RawData[0] == 1 ? Status.Error : Status.Ok;
                RenderedStatus = e.RawData[0] == 1 
                    ? _levelReached
                    : _levelNotReached;
            }
            else if (_inputType == InputType.WindowContact)
            {
                Status = e.RawData[0] == 1 ? Status.Warning : Status.Ok;
                RenderedStatus = e.RawData[0] == 1 ? _openedString : _closedString;
            }
            else if (_inputType == InputType.SwitchSensor)
            {
                // The configuration is reread on each message, so the comparison uses the values
                // current at that time.
                var switchSensorConfiguration = (SwitchSensorInputConfigurationProperties)
                    _device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).InputConfigurations
                        .ElementAt(InputIndex).InputConfigurationProperties;
                // Status depends on a raw 1, while the text compares the first byte with the
                // configured switch-on value: equal shows the closed text, anything else the
                // opened text.
                Status = e.RawData[0] == 1 ? Status.Alert : Status.Ok;
                RenderedStatus = e.RawData[0] == switchSensorConfiguration.GetRawValueForSwitchOn()
                    ? _closedString
                    : _openedString;
            }
            else
            {
                // The remaining types, for instance BinaryInput, map 1 to Alert with the opened
                // text and anything else to Ok with the closed text.
                Status = e.RawData[0] == 1 ? Status.Alert : Status.Ok; 
                RenderedStatus = e.RawData[0] == 1 ? _openedString : _closedString;
            }
        }

        private string Render(ReactionEvent reactionEvent)
        {
            try
            {
                // An enum value with no localized text falls back to its own name.
                return LocalizableStrings.Messages[reactionEvent.ToString()].ToString();
            }
            catch
            {
                return reactionEvent.ToString();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            Device.InputStatusReceived -= DeviceInputStatusReceived;
        }

        private bool CheckIfToolKnowsWhatToDo(ReactionEvent reactionEvent)
        {
            return reactionEvent == ReactionEvent.On || reactionEvent == ReactionEvent.Off;
        }
    }
}
