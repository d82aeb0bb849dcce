/*
 * Holds the configuration of an analog output actuator and turns raw bus data into typed objects
 * and change events. The constructor parses the ReadConfig bytes first, because the channel count
 * taken from them sizes both the per-channel output configurations and the scene configurations
 * fetched from the shared read data. Incoming device, state, scene and channel bytes are wrapped
 * and raised as events. Device data also updates the power-supply status on models that have the
 * extra supply. Value conversions resolve a channel's signal type from the configuration overview
 * and pass its scaling range to the value transformer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Messages;
using lanleLor.AnalogDevice.Model;
using lanleLor.Aax.Communication;
using lanleLor.Aax.Interfaces;
using lanleLor.Base;
using lanleLor.Communication.Client;
using lanleLor.Communication.DeviceInfoResolver;
using lanleLor.Communication.Interfaces;
using lanleLor.Utils;

// ReSharper disable RedundantNameQualifier

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Model of AA/X series device.
    /// </summary>
    /// <typeparam name="TDescr">Type of device descriptor.</typeparam>
    public class AaxModel<TDescr> : AnalogDeviceModelBase<TDescr>, IAaxModel
        where TDescr : AaxDeviceDescriptorBase, new()
    {
        private readonly AaxValueTransformer _aaxValueTransformer;
        private DeviceInfo _deviceInfo;
        private AnalogError _powerSupplyError;

        /// <inheritdoc />
        public event EventHandler<EventArgs<AaxChannelData>> ChannelDataUpdatedEvent;

        /// <inheritdoc />
        public event EventHandler<EventArgs<RdStateData>> StateDataUpdatedEvent;

        /// <inheritdoc />
        public event EventHandler<EventArgs<RdSceneData>> SceneDataUpdatedEvent;

        /// <inheritdoc />
        public event EventHandler<EventArgs<RdDevDataBase>> DevDataUpdateEvent;

        /// <inheritdoc />
        public AnalogError PowerSupplyStatus
        {
            get { return _powerSupplyError; }
            // Raises the change notification on every assignment, even when the status is
            // unchanged.
            set
            {
                _powerSupplyError = value;
                OnPropertyChanged(() => PowerSupplyStatus);
            }
        }

        /// <inheritdoc />
        public DeviceInfo DeviceInfo
        {
            get { return _deviceInfo; }

            protected internal set
            {
                // The value must not be null, since its DeviceType is read right after it is
                // stored.
                _deviceInfo = value;

                // The numbers match those set by the two extension constructors; any other number
                // leaves DeviceType as it was.
                if (value.DeviceType == 41125)
                {
                    DeviceType = DeviceType.AAA;
                }
                else if (value.DeviceType == 41126)
                {
                    DeviceType = DeviceType.AAS;
                }
            }
        }

        /// <summary>
        /// Gets device type of the connected device.
        /// </summary>
        public DeviceType DeviceType { get; private set; }

        /// <summary>
        /// Indicates if device has additional power supply.
        /// </summary>
        public bool HasAdditionalPowerSupply { get; }

        /// <inheritdoc />
        public IEnumerable<AaxReadSceneConfig> SceneConfigs { get; }

        /// <summary>
        /// Initializes a new instance of the AaxModel class.
        /// </summary>
        /// <param name="commonData"></param>
        /// <param name="conversionService"></param>
        public AaxModel(CommonData commonData, IAaxConversionService conversionService)
            : base(commonData, conversionService, null)
        {
            _aaxValueTransformer = new AaxValueTransformer();

            // This instance is created only to read whether the model has the additional power
            // supply.
            var descriptor = new TDescr();
            // Must run before the two Create calls, which read NumberOfChannelInstances from this
            // overview.
            ReadConfigOverview = new AaxReadConfigOverview(ArrayUtils.ConvertToByteArray(Data.Read.ReadConfig));
            ChannelsConfigurations = CreateChannelConfigurations();
            SceneConfigs = CreateReadSceneConfigs();

            // Receives this model after the channel and scene configurations exist.
            ChannelInformation = new AaxChannelInformation(this);
            HasAdditionalPowerSupply = descriptor.HasAdditionalPowerySupply;
        }

        private IEnumerable<ChannelConfiguration> CreateChannelConfigurations()
        {
            // Builds one configuration per channel instance from the read property named for that
            // index, for example indices 0 and 1 when the overview reports two instances; ToArray
            // makes the lookups happen once, here.
            return Enumerable
                .Range(0, ReadConfigOverview.NumberOfChannelInstances)
                .Select(channelIndex =>
                            new AaxChannelConfiguration(
                                Data.ReadAsDictionary[
                                    AnalogDevicePropertiesNamesGenerator.CreateReadOutputChannelConfigurationPropertyName
                                        ((byte)channelIndex)]
                                    .ConvertToByteArray()))
                .ToArray();
        }

        private IEnumerable<AaxReadSceneConfig> CreateReadSceneConfigs()
        {
            // Uses the same names generator type that the extension used to generate these read
            // properties, so each index resolves to an entry created there.
            var propertiesNamesGenerator = new AaxPropertiesNamesGenerator<TDescr>();
            return Enumerable
                .Range(0, ReadConfigOverview.NumberOfChannelInstances)
                .Select(channelIndex =>
                            new AaxReadSceneConfig(
                                Data.ReadAsDictionary[
                                    propertiesNamesGenerator.CreateReadSceneConfigPropertyName((byte)channelIndex)]
                                    .ConvertToByteArray()))
                .ToArray();
        }

        /// <inheritdoc />
        public void OnSceneDataRead(IEnumerable<byte> value)
        {
            var sceneData = new RdSceneData(value.ToArray());
            SceneDataUpdatedEvent?.Invoke(this, new EventArgs<RdSceneData>(sceneData));
        }

        /// <inheritdoc />
        public void OnDeviceData(IEnumerable<byte> value)
        {
            var devData = new RdDevDataBase(value.ToArray());

            // Only models whose descriptor reports the additional supply update PowerSupplyStatus;
            // the two-channel descriptor leaves that flag false, so its status is never set here.
            // The event is raised in both cases.
            if (HasAdditionalPowerSupply)
            {
                PowerSupplyStatus = devData.MainsError;
            }

            DevDataUpdateEvent?.Invoke(this, new EventArgs<RdDevDataBase>(devData));
        }

        /// <inheritdoc />
        public void OnStateData(IEnumerable<byte> value)
        {
            var aaxStateData = new RdStateData(value.ToArray());
            StateDataUpdatedEvent?.Invoke(this, new EventArgs<RdStateData>(aaxStateData));
        }

        /// <inheritdoc />
        public void OnChannelData(IEnumerable<byte> value)
        {
            // Same wrapping and event as OnChannelDataUpdate; this method serves the public data
            // callback, the other serves the base-class hook.
            var aaxChannelData = new AaxChannelData(value.ToArray());
            ChannelDataUpdatedEvent?.Invoke(this, new EventArgs<AaxChannelData>(aaxChannelData));
        }

        /// <inheritdoc />
        protected override void OnChannelDataUpdate(byte[] channelDataRawBytes)
        {
            var aaxChannelData = new AaxChannelData(channelDataRawBytes);
            ChannelDataUpdatedEvent?.Invoke(this, new EventArgs<AaxChannelData>(aaxChannelData));
        }

        /// <inheritdoc />
        public SignalType GetOutputType(int channelIndex)
        {
            // The cast relies on the constructor assigning an AaxReadConfigOverview. Indices 0 to
            // 3 map to channels 1 to 4 regardless of the model's channel count, and any other
            // index throws ArgumentException.
            var properties = (AaxReadConfigOverview)ReadConfigOverview;
            switch (channelIndex)
            {
                case 0:
                    return properties.Channel1Type;
                case 1:
                    return properties.Channel2Type;
                case 2:
                    return properties.Channel3Type;
                case 3:
                    return properties.Channel4Type;
                default:
                    throw new ArgumentException($"{channelIndex} is not valid index of channel in AA/X devices.");
            }
        }

        /// <inheritdoc />
        public Tuple<double, double> GetOutputPhysicalValuesRangeForRendering(int channelIndex)
        {
            // Gives the range in the signal's own units for display: Current4_20mA yields 4 to 20
            // and Voltage1_10V yields 1 to 10. TemperatureInC yields 0 to 0, and unlisted types
            // throw.
            var outputType = GetOutputType(channelIndex);
            switch (outputType)
            {
                case SignalType.FrequencyVoltage0_1V:
                    return new Tuple<double, double>(0, 1);
                case SignalType.SoundPressureMicrophone0_5V:
                    return new Tuple<double, double>(0, 5);
                case SignalType.Voltage0_10V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Voltage1_10V:
                    return new Tuple<double, double>(1, 10);
                case SignalType.Current0_20mA:
                    return new Tuple<double, double>(0, 20);
                case SignalType.Current4_20mA:
                    return new Tuple<double, double>(4, 20);
                case SignalType.TemperatureInC:
                    return new Tuple<double, double>(0, 0);

                default:
                    throw new ArgumentException($"Signal type {outputType} is not supported for AA/X devices.");
            }
        }

        /// <inheritdoc />
        public Tuple<double, double> GetOutputPhysicalValuesRange(int channelIndex)
        {
            // Unlike the display range, every listed type scales over 0 to 10, except
            // TemperatureInC at 0 to 0; by the comments below, a 4 to 20 mA output maps 4 mA to 2
            // V and 20 mA to 10 V.
            var outputType = GetOutputType(channelIndex);
            switch (outputType)
            {
                case SignalType.FrequencyVoltage0_1V:
                    // 0 Hz -> 0 mV, 12 mV -> 15 Hz, 1250 Hz -> 761 mV)
                    return new Tuple<double, double>(0, 10);
                case SignalType.SoundPressureMicrophone0_5V:
                    // Maximum of sound pressure microphone envelope is from 0 to 5 V
                    // Multiply it to 2 so there will me enought resolution to for scaling of 5, 50 and 500 ms.
                    return new Tuple<double, double>(0, 10);
                case SignalType.Voltage0_10V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Voltage1_10V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Current0_20mA:
                    // 0 mA - 0V, 20 mA - 10 V
                    return new Tuple<double, double>(0, 10);
                case SignalType.Current4_20mA:
                    // 0 mA - 0V, 4 mA - 2 V, 20 mA -> 10 V
                    return new Tuple<double, double>(0, 10);
                case SignalType.TemperatureInC:
                    return new Tuple<double, double>(0, 0);
                default:
                    throw new ArgumentException($"Signal type {outputType} is not supported for AA/X devices.");
            }
        }

        /// <inheritdoc />
        public ushort ScalePhysicalValue(object value, byte channelIndex)
        {
            // Each conversion looks up the scaling range, not the display range, so an invalid
            // channel index throws ArgumentException before the transformer is reached.
            return _aaxValueTransformer.ScalePhysicalValue(
                value,
                channelIndex,
                GetOutputPhysicalValuesRange(channelIndex));
        }

        /// <inheritdoc />
        public double CalculateOutputValue(ushort value, byte channelIndex)
        {
            return _aaxValueTransformer.CalculateOutputValue(
                value,
                channelIndex,
                GetOutputPhysicalValuesRange(channelIndex));
        }

        /// <inheritdoc />
        public string RenderOutputValue(ushort value, byte channelIndex)
        {
            // Also passes the unit of the channel's signal type, which resolves the output type a
            // second time.
            return _aaxValueTransformer.RenderOutputValue(
                value,
                channelIndex,
                GetOutputPhysicalValuesRange(channelIndex), GetOutputType(channelIndex).GetUnit());
        }

        /// <inheritdoc />
        public double ScalePhysicalValue(byte percentage, byte channelIndex)
        {
            // Overload taking a percentage byte instead of an object value, scaled over the same
            // range.
            return _aaxValueTransformer.ScalePhysicalValue(
                percentage,
                channelIndex,
                GetOutputPhysicalValuesRange(channelIndex));
        }

        /// <inheritdoc />
        public IEnumerable<byte> GetAssignmentsWithConfiguredScenes(byte channelIndex)
        {
            // Returns 1-based slot positions, not scene numbers: for assigned scenes 5, 0, 12 it
            // yields 1 and 3, skipping the zero slot. ElementAt is evaluated at the call and
            // throws ArgumentOutOfRangeException for an index past the scene configurations. The
            // filtering runs only when the result is enumerated.
            return SceneConfigs
                .ElementAt(channelIndex)
                .AssignedSceneNumbers
                .Select((sceneNumber, index) => new { SceneNumber = sceneNumber, AssignmentIndex = index + 1 })
                .Where(assignment => assignment.SceneNumber != 0)
                .Select(assignment => (byte)assignment.AssignmentIndex);
        }

        /// <inheritdoc />
        public bool CheckIsSceneIsDefined(byte outputIndex, byte sceneNumber)
        {
            // Checks every assignment slot of the output; because zero marks an empty slot above,
            // a sceneNumber of 0 returns true whenever the output has any empty slot.
            return SceneConfigs.ElementAt(outputIndex).AssignedSceneNumbers.Contains(sceneNumber);
        }
    }
}
