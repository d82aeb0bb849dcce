/*
 * Holds the live, bindable state of one analog output for the status view. The constructor takes
 * fixed details from the device's channel configuration at the given index. After that,
 * channel-value replies set Value through the device's rendering, and state replies set the
 * failure, forced-operation and cyclic-monitoring status. Every setter raises PropertyChanged.
 * Both Update methods do nothing when the channel's type is 0, so a disabled output keeps its
 * initial values.
 */
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;
using lanleLor.Utils;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace lanleLor.Aax.ViewModels.Outputs
{
    public class OutputViewProperties : ViewModelBase
    {
        private Status _foredOperation;
        private Status _cyclicalMonitoring;
        private Failure _failure;
        private string _failureRendered;
        private bool _cyclicalMonitoringIsConfigured;
        private object _value;
        private readonly IAaxDevice _device;

        public int OutputIndex { get; }

        public string OutputHeader { get; }

        public SignalType OutputType { get; }

        public AnalogObjectDataType ObjectDataType { get; }

        public string ObjectDataTypeRendered { get; }

        public string OutputTypeRendered { get; }

        public object Value
        {
            get => _value;
            protected set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public string FailureRendered
        {
            get => _failureRendered;
            protected internal set
            {
                _failureRendered = value;
                OnPropertyChanged(nameof(FailureRendered));
            }
        }

        public Failure Failure
        {
            get => _failure;
            protected internal set
            {
                _failure = value;
                OnPropertyChanged(nameof(Failure));
            }
        }

        public Status ForcedOperation
        {
            get => _foredOperation;
            protected internal set
            {
                _foredOperation = value;
                OnPropertyChanged(nameof(ForcedOperation));
            }
        }

        public bool ForcedOperationIsConfigured { get; }

        public Status CyclicalMonitoring
        {
            get => _cyclicalMonitoring;
            protected internal set
            {
                _cyclicalMonitoring = value;
                OnPropertyChanged(nameof(CyclicalMonitoring));
            }
        }

        public bool CyclicalMonitoringIsConfigured
        {
            get => _cyclicalMonitoringIsConfigured;
            private set
            {
                _cyclicalMonitoringIsConfigured = value;
                OnPropertyChanged(nameof(CyclicalMonitoringIsConfigured));
            }
        }

        public void Update(AaxChannelData channelData)
        {
            if (!IsEnabled)
            {
                return;
            }

            // The raw 16-bit output value is handed to the device together with the channel index
            // from the reply, not OutputIndex, so the device decides how it is scaled and
            // rendered.
            Value = _device.RenderOutputValue(channelData.OutputValue, channelData.ChannelIndex);
        }

        public void Update(RdStateData stateData)
        {
            if (!IsEnabled)
            {
                return;
            }

            Failure = stateData.Failure;
            // The text is looked up by the Failure enum name in the localized messages, so every
            // Failure value needs an entry there.
            FailureRendered = stateData.Failure.Render();
            ForcedOperation = stateData.ForcedOperation ? Status.ON : Status.OFF;
            CyclicalMonitoringIsConfigured = stateData.CyclicMonitoringIsConfigured;
            // When monitoring is not configured, the active bit is ignored and the status shows
            // OFF.
            if (CyclicalMonitoringIsConfigured)
                CyclicalMonitoring = stateData.CyclicMonitoringIsActive ? Status.ON : Status.OFF;
            else
                CyclicalMonitoring = Status.OFF;
        }

        internal OutputViewProperties(int outputIndex, SignalType outputType, IAaxDevice device)
        {
            // ElementAt throws for an index past the configured channels, and the cast fails if
            // the device holds a configuration of another type.
            var configuration = (AaxChannelConfiguration) device.ChannelsConfigurations.ElementAt(outputIndex);
            ObjectDataType = configuration.ObjectDataType;
            ObjectDataTypeRendered = configuration.AaxObjectDataType.ExtractAttributeFromEnumValue<DescriptionAttribute>().Description;
            // A channel type of 0 marks the output as disabled, and this flag gates both Update
            // methods.
            IsEnabled = configuration.ChannelType != 0;
            ForcedOperationIsConfigured = configuration.ForcedOutputActive;
            OutputIndex = outputIndex;
            OutputType = outputType;
            // Outputs are lettered from 'A' by character code: index 0 gives "A" and index 2 gives
            // "C".
            OutputHeader = ((char) (65 + outputIndex)).ToString(CultureInfo.InvariantCulture);
            // Both rendered texts come from the Description attribute of the enum value, so every
            // value shown needs one.
            OutputTypeRendered = outputType.ExtractAttributeFromEnumValue<DescriptionAttribute>().Description;
            _device = device;
        }
    }
}
