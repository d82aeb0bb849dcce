/*
 * Base view model for one valve of one device channel. The constructor captures the channel and
 * valve index, fixes the valve's main mode from which output the configuration assigns to the
 * heating or cooling stage, and builds an editable 0–100 % actuating value and a caption. It also
 * wires purge and fault-reset commands to the device. After that, three device events feed it:
 * valve status updates the value and the status indicators, while mode and actuating-value events
 * may switch the displayed mode. Derived classes supply only the valve-type text, and Dispose
 * removes the event handlers.
 */
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using System;
using System.Linq;
using System.Windows.Input;
using lanleLor.GUI.ViewModels;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels.Valves
{
    public abstract class ValveViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Shared with derived classes, which read the valve configuration through it.
        /// </summary>
        protected readonly IHvacDevice Device;

        /// <summary>
        /// Cached at construction for the system type and the additional-stage outputs used when
        /// actuating values arrive.
        /// </summary>
        private readonly IHvacChannelApplicationConfiguration _channelApplicationConfiguration;

        #region fields

        private Status _valueOverwritten;
        private Status _purgeActive;
        private Status _outputFault;
        private Status _forcedOperation;
        private HeatingOrCoolingMode _heatingOrCoolingMode;
        #endregion

        /// <summary>
        /// Channel and ValveIndex are assigned before DetermineMode, which reads both. outputs must
        /// hold at least one entry, since an empty array makes Min throw InvalidOperationException.
        /// </summary>
        protected ValveViewModelBase(IHvacDevice device, byte channel, byte valveIndex, byte[] outputs)
        {
            Device = device;
            Device.RtcSetpointAndModeInfoReceived += DeviceRtcSetpointAndModeInfoReceived;
            Channel = channel;
            ValveIndex = valveIndex;
            _channelApplicationConfiguration = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).Application;
            // MainMode keeps the configured mode for the object's lifetime, while
            // HeatingOrCoolingMode starts equal to it and follows device events afterwards.
            HeatingOrCoolingMode = MainMode = DetermineMode();

            // A single output is offset from 'A' by its number plus the channel. Several outputs
            // are shown as the range from the lowest to the highest entry, without the channel
            // added.
            var outputsRendered = outputs.Length == 1 ? 'A'.Offset(outputs.ElementAt(0) + channel).ToString() : $"{'A'.Offset(outputs.Min())}..{'A'.Offset(outputs.Max())}";

            // The view edits percent but the device takes a byte. Writing scales by 255/100 and
            // truncates, so 50 % sends 127 and 100 % sends 255. Status updates convert back with
            // rounding, so 127 shows as 50 % again.
            ActuatingValue = new EditableIntOutputViewModel(new EditableOutputParams<int>()
            {
                RefreshType = Refreshtype.Both,
                Range = new MinMax<int>(0, 100),
                Unit = "%",
                WriteValue = (val) => device.SetValveActuatingValue(channel, valveIndex, (byte)((255 * val)/100.0)),
                ResetValue = () => device.ResetValve(channel, valveIndex),
            }) {Value = 0, IsEnabled = true};
            Caption = $"{LocalizableStrings.Messages["Output"]} {outputsRendered}: {RenderValveType()}";

            PurgeCommand = new DelegateBasedCommand(() => { device.TriggerValvePurge(channel, valveIndex); });
            ResetFaultCommand = new DelegateBasedCommand(() => { device.ResetValveFault(channel, valveIndex); });
            // A valve whose purge mode is Disabled gets a purge command that can't execute. The
            // cast relies on PurgeCommand being the DelegateBasedCommand created just above.
            if (device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).ValvesConfigurations
                .ValvesPurgeConfigurations.ElementAt(valveIndex).PurgeMode == Purge.Disabled)
            {
                ((DelegateBasedCommand)PurgeCommand).CanExecuteFlag = false;
            }

            // These handlers write ActuatingValue, so they are attached only after it exists.
            Device.ValveStatusReceived += DeviceValveStatusReceived;
            Device.ActuatingValuesReceived += DeviceActuatingValuesReceived;
        }

        /// <summary>
        /// Only actuator devices take their mode straight from this event; on controller devices
        /// the mode comes from the actuating-value handler instead.
        /// </summary>
        private void DeviceRtcSetpointAndModeInfoReceived(object sender, RtcSetpointAndModeInfo e)
        {
            if (e.Channel != Channel)
            {
                return;
            }

            var channelConfiguration = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(e.Channel);
            if (channelConfiguration.Application.DeviceFunction == DeviceFunction.ActuatorDevice)
            {
                HeatingOrCoolingMode = e.HeatingCoolingMode;
            }
        }

        public EditableIntOutputViewModel ActuatingValue { get; }
        public byte Channel { get; }
        public byte ValveIndex { get; }
        public HeatingOrCoolingMode MainMode { get; }
        
        //string representation of mode needed for GUI
        public string HeatingOrCoolingModeRendered { get; private set; }
        
        /// <summary>
        /// HeatingOrCoolingModeRendered has no notifying setter of its own, so this setter raises
        /// its change as well, keeping the displayed text in step with the mode.
        /// </summary>
        public HeatingOrCoolingMode HeatingOrCoolingMode
        {
            get => _heatingOrCoolingMode;
            private set
            {
                _heatingOrCoolingMode = value;
                HeatingOrCoolingModeRendered = value.Render();
                OnPropertyChanged();
                OnPropertyChanged(nameof(HeatingOrCoolingModeRendered));
            }
        }
        public Status ValueOverwritten
        {
            get => _valueOverwritten;
            protected set
            {
                _valueOverwritten = value;
                OnPropertyChanged();
            }
        }
        public Status PurgeActive
        {
            get => _purgeActive;
            protected set
            {
                _purgeActive = value;
                OnPropertyChanged();
            }
        }
        public Status OutputFault
        {
            get => _outputFault;
            protected set
            {
                _outputFault = value;
                OnPropertyChanged();
            }
        }
        public Status ForcedOperation
        {
            get => _forcedOperation;
            protected set
            {
                _forcedOperation = value;
                OnPropertyChanged();
            }
        }

        public ICommand PurgeCommand { get; }

        public ICommand ResetFaultCommand { get; }

        /// <summary>
        /// Valve 0 belongs to output A and valve 1 to output B. A valve on the heating stage's
        /// output is Heating; otherwise, one on the cooling stage's output is Cooling. Heating is
        /// checked first, so it wins if both stages name the same output. Any other valve index, or
        /// an output used by neither stage, gives Unknown.
        /// </summary>
        private HeatingOrCoolingMode DetermineMode()
        {
            var channelConfiguration = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel);
            var config = channelConfiguration.Application;
            if (ValveIndex == 0 && config.OutputForHeatingStage == OutputForHeatingOrCoolingStage.OutputA)
            {
                return HeatingOrCoolingMode.Heating;
            }
            if (ValveIndex == 0 && config.OutputForCoolingStage == OutputForHeatingOrCoolingStage.OutputA)
            {
                return HeatingOrCoolingMode.Cooling;
            }

            if (ValveIndex == 1 && config.OutputForHeatingStage == OutputForHeatingOrCoolingStage.OutputB)
            {
                return HeatingOrCoolingMode.Heating;
            }
            if (ValveIndex == 1 && config.OutputForCoolingStage == OutputForHeatingOrCoolingStage.OutputB)
            {
                return HeatingOrCoolingMode.Cooling;
            }

            return HeatingOrCoolingMode.Unknown;
        }

        private void DeviceValveStatusReceived(object sender, ValveStatus e)
        {
            if (e.Channel != Channel || e.ValveIndex != ValveIndex)
            {
                return;
            }
            // Converts the device's 0–255 value to percent, rounding half up; for example, 127
            // gives floor(49.8 + 0.5) = 50.
            ActuatingValue.Value = (byte) (Math.Floor(100 * e.ActuatingValue / 255.0 + 0.5));
            // Each indicator maps a device flag to a Status: a simulated value gives Error or Ok,
            // an active purge Off or Ok, an output fault Warning or Off, and forced behaviour
            // Error or Ok.
            ValueOverwritten = e.ActuatingValueIsSimulated ? Status.Error : Status.Ok;
            PurgeActive = e.PurgeStatusActive ? Status.Off : Status.Ok;
            OutputFault = e.OutputFault ? Status.Warning : Status.Off;
            ForcedOperation = e.ForcedBehaviorActive ? Status.Error : Status.Ok;
        }

        /// <summary>
        /// On controllers outside four-pipe systems, a valve may serve as an additional stage, so
        /// its displayed mode follows which stage is driving it. For example, with the additional
        /// cooling stage on output B, valve 1 shows Cooling while the device is in Cooling and the
        /// additional cooling value is above 0. It falls back to MainMode once that value is 0.
        /// </summary>
        private void DeviceActuatingValuesReceived(object sender, ActuatingValues e)
        {
            if (e.Channel != Channel)
            {
                return;
            }

            var channelConfiguration = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel);
            if (channelConfiguration.Application.DeviceFunction == DeviceFunction.ActuatorDevice)
            {
                return;
            }

            // In four-pipe systems each valve keeps its configured mode, and actuating values
            // don't change it.
            if (_channelApplicationConfiguration.HeatingCoolingSystemType == HeatingCoolingSystemType.FourPipes)
            {
                return;
            }

            if (ConvertToValveIndex(_channelApplicationConfiguration.AdditionalOutputForCoolingStage) == ValveIndex &&
                Device.CurrentMode == HeatingOrCoolingMode.Cooling && e.ActuatingValueCoolingAdditionalStage > 0)
            {
                HeatingOrCoolingMode = HeatingOrCoolingMode.Cooling;
                return;
            }

            if (ConvertToValveIndex(_channelApplicationConfiguration.AdditionalOutputForHeatingStage) == ValveIndex &&
                Device.CurrentMode == HeatingOrCoolingMode.Heating && e.ActuatingValueHeatingAdditionalStage > 0)
            {
                HeatingOrCoolingMode = HeatingOrCoolingMode.Heating;
                return;
            }

            HeatingOrCoolingMode = MainMode;
        }

        /// <summary>
        /// Detaches the three device handlers; until this runs, the device's events hold references
        /// to this view model and keep updating it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Device.RtcSetpointAndModeInfoReceived -= DeviceRtcSetpointAndModeInfoReceived;
            Device.ValveStatusReceived -= DeviceValveStatusReceived;
            Device.ActuatingValuesReceived -= DeviceActuatingValuesReceived;
        }

        /// <summary>
        /// Output A maps to valve 0 and output B to valve 1. Any other output gives 255, which
        /// matches neither.
        /// </summary>
        private byte ConvertToValveIndex(OutputForHeatingOrCoolingStage output)
        {
            switch (output)
            {
                case OutputForHeatingOrCoolingStage.OutputA:   return 0;
                case OutputForHeatingOrCoolingStage.OutputB:   return 1;
                default:   return 255;
            }
        }


        /// <summary>
        /// Called from this class's constructor to build the caption, before the derived
        /// constructor body runs.
        /// </summary>
        protected abstract string RenderValveType();
        
    }
}
