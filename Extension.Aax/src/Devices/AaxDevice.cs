/*
 * Represents an analog output device on the bus and turns its reads and writes into operations for
 * a communication controller. CreateOperationsToReadInitially yields the initial configuration
 * reads. Their completion callbacks fill the scene and channel configuration lists and
 * ReadConfigOverview, and the value, range and scheduling methods depend on those results, so the
 * reads must have run first. Cyclic polling writes a request to property 0xC9 and reads the reply
 * into the On...Data handlers, which parse the bytes and raise the matching update events. Set,
 * reset and scene commands go through SetValue or RecallScene to the main communication object for
 * immediate execution.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using lanleLor.Aax.Communication;
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.GUI.Annotations;
using lanleLor.Utils;
using Knx.Bus.Common;
using BitConverter = System.BitConverter;

namespace lanleLor.Aax.Devices
{
    public abstract class AaxDevice : INotifyPropertyChanged, IAaxDevice
    {
        #region fields

        /// <summary>
        /// One builder produces every operation: each WriteProperty/ReadProperty chain is closed by
        /// BuildOperation, which attaches the label made by an AaxCommand Render overload.
        /// </summary>
        private readonly IBuilder _builder = new OperationBasedBuilder();
        /// <summary>
        /// Object addressed by all configuration reads and polling requests; value writes and scene
        /// recall go to DeviceDescriptor.MainCommunicationObjectId instead.
        /// </summary>
        private const byte ObjectNumber = 0x05;
        private const byte PropertyNumber = 0xC9;
        /// <summary>
        /// Converts between raw ushort output values and physical values, always given the range
        /// from GetOutputPhysicalValuesRange.
        /// </summary>
        private readonly AaxValueTransformer _aaxValueTransformer = new AaxValueTransformer();
        /// <summary>
        /// Filled one entry per read callback in completion order; list position, not the channel
        /// argument, is what ElementAt(channelIndex) later treats as the channel number.
        /// </summary>
        private readonly List<AaxReadSceneConfig> _sceneConfigurations = new List<AaxReadSceneConfig>();
        /// <summary>
        /// Same positional rule as the scene configurations, filled by OnChannelConfigurationRead.
        /// </summary>
        private readonly List<AaxChannelConfiguration> _channelConfigurations = new List<AaxChannelConfiguration>();
        private DeviceInfo _deviceInfo;
        private AnalogError _powerSupplyError;
        /// <summary>
        /// Shared with derived classes; every request this class makes is scheduled through it.
        /// </summary>
        protected readonly ICommunicationController CommunicationController;

        #endregion
        
        #region properties

        public AaxChannelInformation ChannelInformation { get; }
        
        public IEnumerable<AaxReadSceneConfig> SceneConfigs => _sceneConfigurations;
        
        /// <summary>
        /// Read-only covariant view of the AAX channel configurations; its count drives the
        /// per-channel loop in ScheduleCyclicRefreshOfGeneralData.
        /// </summary>
        public IEnumerable<ChannelConfiguration> ChannelsConfigurations => _channelConfigurations;
        
        public AnalogError PowerSupplyStatus
        {
            get => _powerSupplyError;
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _powerSupplyError = value;
                OnPropertyChanged(nameof(PowerSupplyStatus));
            }
        }
        
        public DeviceInfo DeviceInfo
        {
            get => _deviceInfo;
            // Derives DeviceType from the type code: 0xa0a5 gives AAA and 0xa0a6 gives AAS. Any
            // other code leaves DeviceType as it was, which is the enum's zero value if it was
            // never set. Unlike PowerSupplyStatus, no change notification is raised.
            protected internal set
            {
                _deviceInfo = value;
                switch (value.DeviceType)
                {
                    case 0xa0a5:
                        DeviceType = DeviceType.AAA;
                        break;
                    case 0xa0a6:
                        DeviceType = DeviceType.AAS;
                        break;
                }
            }
        }
        
        public AaxDeviceDescriptor DeviceDescriptor { get; protected set; }
        
        /// <summary>
        /// Set only by OnDeviceConfigurationRead, so it is null until the device configuration read
        /// completes. GetOutputType and ScheduleCyclicRefreshOfOutputChannelData dereference it.
        /// </summary>
        public AaxReadConfigOverview ReadConfigOverview { get; private set; }
        
        public DeviceType DeviceType { get; private set; }
        
        public bool HasAdditionalPowerSupply { get; protected set; }
        
        public IAaxConversionService ConversionService { get; }

        public event EventHandler<EventArgs<AaxChannelData>> ChannelDataUpdatedEvent;

        public event EventHandler<EventArgs<RdStateData>> StateDataUpdatedEvent;

        public event EventHandler<EventArgs<RdSceneData>> SceneDataUpdatedEvent;

        public event EventHandler<EventArgs<RdDevDataBase>> DevDataUpdateEvent;
        
        #endregion

        /// <summary>
        /// Field initializers run before this body, so the builder, transformer and lists already
        /// exist when ChannelInformation receives this device. HasAdditionalPowerSupply is still
        /// false at that moment.
        /// </summary>
        protected AaxDevice(ICommunicationController communicationController,
            IAaxConversionService conversionService, bool hasAdditionalPowerSupply)
        {
            CommunicationController = communicationController;
            ConversionService = conversionService;
            ChannelInformation = new AaxChannelInformation(this);
            HasAdditionalPowerSupply = hasAdditionalPowerSupply;
        }

        #region read-methods-in-use-testing-wise
        /// <summary>
        /// Parses a scene reply requested by ScheduleSceneRead and raises SceneDataUpdatedEvent; a
        /// null reply returns without an event.
        /// </summary>
        public void OnSceneDataRead(IEnumerable<byte> value)
        {
            if (value == null)
                return;
            var rawValue = value.ToArray();
            var rdSceneData = new RdSceneData(rawValue);
            SceneDataUpdatedEvent?.Invoke(this, new EventArgs<RdSceneData>(rdSceneData));
        }

        /// <summary>
        /// Parses the device data poll reply. The mains error is copied to PowerSupplyStatus only
        /// for devices built with an additional power supply, so PropertyChanged fires before
        /// DevDataUpdateEvent.
        /// </summary>
        public void OnDeviceData(IEnumerable<byte> value)
        {
            var rawValue = value.ToArray();
            var rdDevData = new RdDevDataBase(rawValue);
            if (HasAdditionalPowerSupply)
                PowerSupplyStatus = rdDevData.MainsError;
            DevDataUpdateEvent?.Invoke(this, new EventArgs<RdDevDataBase>(rdDevData));
        }

        /// <summary>
        /// Parses the per-channel state poll reply and raises StateDataUpdatedEvent; no channel
        /// index is passed along, so handlers get only what RdStateData parses from the bytes.
        /// </summary>
        public void OnStateData(IEnumerable<byte> value)
        {
            var rawValue = value.ToArray();
            var rdStateData = new RdStateData(rawValue);
            StateDataUpdatedEvent?.Invoke(this, new EventArgs<RdStateData>(rdStateData));
        }

        public void OnChannelData(IEnumerable<byte> value)
        {
            var rawValue = value.ToArray();
            var aaxChannelData = new AaxChannelData(rawValue);
            ChannelDataUpdatedEvent?.Invoke(this, new EventArgs<AaxChannelData>(aaxChannelData));
        }

        public void ScheduleSceneRead(byte channelIndex, byte assignmentIndex)
        {
            // Packs the channel into the low nibble and the 1-based assignment index minus one
            // into the high nibble. For example, channel 2, assignment 3 gives 0x02 | (2 << 4) =
            // 0x22. Channels above 15 lose their upper bits.
            var scene = (byte) ((channelIndex & 0x0F) | ((assignmentIndex - 1) << 4));
            // The request starts with 0x10, the RdSceneData command value, and ends with 0x00
            // where RecallScene sends 0x01.
            var value = new byte[] {AaxCommandsIds.RdSceneData, scene, 0x00};
            // Writes the request to property 0xC9, then reads the reply from the same property and
            // passes it to OnSceneDataRead.
            var operation = _builder
                .WriteProperty(PropertyNumber, ObjectNumber, value,
                    PropertyDataType.UnsignedChar, 1)
                .ReadProperty(PropertyNumber, ObjectNumber, 0x05,
                    PropertyDataType.UnsignedChar, OnSceneDataRead, 1)
                .BuildOperation(AaxCommand.RdSceneData.Render(channelIndex, SceneAction.Read, assignmentIndex));
            // Runs once, next to whatever cyclic polling is scheduled.
            CommunicationController.ScheduleOperationForSingleExecution(operation, Priority.Medium);
        }

        public void ScheduleCyclicRefreshOfGeneralData()
        {
            // Clearing first replaces an earlier polling set, such as one for a single output,
            // instead of adding to it.
            CommunicationController.Clear();
            CommunicationController.Schedule(CreateReadDeviceDataOperation(), Priority.Medium,
                ExecutionMode.Repetitively);

            // Channel count comes from the channel configurations read so far; before the initial
            // reads complete it is zero and only device data is polled. Count() is evaluated again
            // on every pass.
            for (byte channelIndex = 0; channelIndex < ChannelsConfigurations.Count(); channelIndex++)
            {
                CommunicationController.Schedule(CreateReadStateDataOperation(channelIndex),
                    Priority.Medium, ExecutionMode.Repetitively);
                CommunicationController.Schedule(CreateReadChannelDataOperation(channelIndex),
                    Priority.Medium, ExecutionMode.Repetitively);
            }
        }

        /// <summary>
        /// Narrows cyclic polling to device data plus the state and channel data of one output,
        /// then reads each configured scene of that output once.
        /// </summary>
        public void ScheduleCyclicRefreshOfOutputChannelData(byte outputIndex)
        {
            CommunicationController.Clear();
            CommunicationController.Schedule(CreateReadDeviceDataOperation(), Priority.Medium,
                ExecutionMode.Repetitively);
            CommunicationController.Schedule(CreateReadStateDataOperation(outputIndex),
                Priority.Medium, ExecutionMode.Repetitively);
            CommunicationController.Schedule(CreateReadChannelDataOperation(outputIndex),
                Priority.Medium, ExecutionMode.Repetitively);

            // Needs ReadConfigOverview and this output's scene configuration, so the initial reads
            // must have completed.
            if (ReadConfigOverview.CheckIsScenesIstanceIsInUse(outputIndex))
                GetAssignmentsWithConfiguredScenes(outputIndex)
                    .ForEach(assignmentIndex => ScheduleSceneRead(outputIndex, assignmentIndex));
        }

        /// <summary>
        /// Same parsing and event as OnChannelData, for derived classes that already hold a byte
        /// array.
        /// </summary>
        protected void OnChannelDataUpdate(byte[] channelDataRawBytes)
        {
            var aaxChannelData = new AaxChannelData(channelDataRawBytes);
            ChannelDataUpdatedEvent?.Invoke(this, new EventArgs<AaxChannelData>(aaxChannelData));
        }
        #endregion
        
        #region value-processing
        /// <summary>
        /// Channel indexes 0 to 3 map to the four types stored in the device configuration; any
        /// other index throws ArgumentException.
        /// </summary>
        public SignalType GetOutputType(int channelIndex)
        {
            //output types are read as part of device configuration
            switch (channelIndex)
            {
                case 0:
                    return ReadConfigOverview.Channel1Type;
                case 1:
                    return ReadConfigOverview.Channel2Type;
                case 2:
                    return ReadConfigOverview.Channel3Type;
                case 3:
                    return ReadConfigOverview.Channel4Type;
                default:
                    throw new ArgumentException($"{channelIndex} is not valid index of channel in AA/X devices.");
            }
        }
        
        /// <summary>
        /// Range in the signal's own units for display: for example, Signal05V gives 0 to 5,
        /// Signal420mA gives 4 to 20 and Unused gives 0 to 0.
        /// </summary>
        public Tuple<double, double> GetOutputPhysicalValuesRangeForRendering(int channelIndex)
        {
            var signalType = GetOutputType(channelIndex);
            switch (signalType)
            {
                case SignalType.Signal01V:
                    return new Tuple<double, double>(0, 1);
                case SignalType.Signal05V:
                    return new Tuple<double, double>(0, 5);
                case SignalType.Signal010V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Signal110V:
                    return new Tuple<double, double>(1, 10);
                case SignalType.Signal020mA:
                    return new Tuple<double, double>(0, 20);
                case SignalType.Signal420mA:
                    return new Tuple<double, double>(4, 20);
                case SignalType.Unused:
                    return new Tuple<double, double>(0, 0);
                default:
                    throw new ArgumentException($"Signal type {signalType} is not supported for AA/X devices.");
            }
        }

        /// <summary>
        /// Range used for scaling raw values: every active signal type maps to 0 to 10 and Off to 0
        /// to 0, so scaling does not follow the electrical range shown for rendering. Unsupported
        /// types and channel indexes throw ArgumentException.
        /// </summary>
        public Tuple<double, double> GetOutputPhysicalValuesRange(int channelIndex)
        {
            var signalType = GetOutputType(channelIndex);
            switch (signalType)
            {
                case SignalType.Signal01V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Signal05V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Signal010V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Signal110V:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Signal020mA:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Signal420mA:
                    return new Tuple<double, double>(0, 10);
                case SignalType.Unused:
                    return new Tuple<double, double>(0, 0);
                default:
                    throw new ArgumentException($"Signal type {signalType} is not supported for AA/X devices.");
            }
        }

        public ushort ScalePhysicalValue(object value, byte channelIndex)
        {
            return _aaxValueTransformer.ScalePhysicalValue(value, channelIndex,
                GetOutputPhysicalValuesRange(channelIndex));
        }

        public double CalculateOutputValue(ushort value, byte channelIndex)
        {
            return _aaxValueTransformer.CalculateOutputValue(value, channelIndex,
                GetOutputPhysicalValuesRange(channelIndex));
        }
        
        /// <summary>
        /// The unit suffix comes from the channel's signal type, while the numbers use the 0 to 10
        /// scaling range.
        /// </summary>
        public string RenderOutputValue(ushort value, byte channelIndex)
        {
            return _aaxValueTransformer.RenderOutputValue(value, channelIndex,
                GetOutputPhysicalValuesRange(channelIndex), GetOutputType(channelIndex).GetUnit());
        }
        
        /// <summary>
        /// A byte argument binds to this overload rather than the object one, so it returns a
        /// double instead of the raw ushort that SetPhysicalValue sends.
        /// </summary>
        public double ScalePhysicalValue(byte percentage, byte channelIndex)
        {
            return _aaxValueTransformer.ScalePhysicalValue(percentage, channelIndex,
                GetOutputPhysicalValuesRange(channelIndex));
        }
        #endregion
        
        #region write-methods
        public void SetPhysicalValue(object value, byte channelIndex)
        {
            var scaledValue = ScalePhysicalValue(value, channelIndex);
            var bytes = new List<byte>();
            // BitConverter emits the two bytes of the scaled ushort in machine byte order, which
            // is little-endian on x86 and x64. Two zero bytes pad the payload to the four bytes
            // that ResetPhysicalValue also sends: scaled 0x1234 becomes 34 12 00 00.
            bytes.AddRange(BitConverter.GetBytes(scaledValue));
            bytes.AddRange(new byte[2]);
            SetValue(CommandId.SetOutputValueCmdId, channelIndex, AccessType.ExclusiveAccess, bytes.ToArray());
        }

        public void ResetPhysicalValue(byte channelIndex)
        {
            // Reset uses the same command id with AccessType.ResetExistingExclusiveAccess and a zero payload.
            SetValue(CommandId.SetOutputValueCmdId, channelIndex, AccessType.ResetExistingExclusiveAccess, new byte[4]);
        }
        
        public void SetInputValue(object value, byte channelIndex)
        {
            // Bytes depend on the channel configuration's ObjectDataType; ElementAt throws
            // ArgumentOutOfRangeException if that channel's configuration has not been read. The
            // cast routes the call through the IConversionService member.
            var bytes = ((IConversionService)ConversionService).ConvertyValueToBytes(value, ChannelsConfigurations.ElementAt(channelIndex).ObjectDataType);
            SetValue(CommandId.SetInputValueCmdId, channelIndex, AccessType.ExclusiveAccess, bytes);
        }

        public void ResetInputValue(byte channelIndex)
        {
            SetValue(CommandId.SetInputValueCmdId, channelIndex, AccessType.ResetExistingExclusiveAccess, new byte[4]);
        }

        public void RecallScene(byte channelIndex, byte assignmentIndex)
        {
            // Payload is 0x10, the encoded channel and assignment byte, and 0x01. It is written to
            // property 0xC9 of the main communication object rather than ObjectNumber, and no
            // reply is read.
            var value = new byte[] {AaxCommandsIds.RdSceneData, AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, assignmentIndex), 0x01};
            var mainCommunicationObjectId = DeviceDescriptor.MainCommunicationObjectId;
            var operation = _builder.WriteProperty(0xC9, mainCommunicationObjectId, value, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(AaxCommand.RdSceneData.Render(channelIndex, SceneAction.Recall, assignmentIndex));
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void SetSceneValue(byte channelIndex, byte assignmentIndex)
        {
            // The encoded channel and assignment byte takes the channel position in the SetValue
            // header, and no payload follows because null is passed.
            var value = AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, assignmentIndex);
            SetValue(CommandId.SetSceneValueCmdId, value, AccessType.DirectAccess, null);
        }
        #endregion
        
        public IEnumerable<byte> GetAssignmentsWithConfiguredScenes(byte channelIndex)
        {
            // Assignment indexes are the 1-based positions of nonzero scene numbers: scene numbers
            // {0, 7, 0, 12} yield 2 and 4. The sequence is lazy, so the scene configuration is
            // read only when it is enumerated.
            return SceneConfigs.ElementAt(channelIndex).AssignedSceneNumbers.Select((sceneNumber, index) => new {SceneNumber = sceneNumber, AssignmentIndex = index + 1}).Where(assignment => assignment.SceneNumber != 0).Select(assignment => (byte)assignment.AssignmentIndex);
        }

        public bool CheckIsSceneIsDefined(byte outputIndex, byte sceneNumber)
        {
            // Assumes list position equals the output index, as filled by OnSceneConfigRead.
            var sceneNumbers = SceneConfigs.ElementAt(outputIndex).AssignedSceneNumbers;
            return sceneNumbers.Contains(sceneNumber);
        }

        #region write-helpers
        private void SetValue(CommandId commandId, byte channelIndex, AccessType accessType, IEnumerable<byte> value)
        {
            // Frame is 0x32, the SetInternalValue command value, then command id, channel and
            // access type, followed by the payload when one is given. For example, scaled 0x1234
            // on channel 1 sends 32 0B 01, the access byte, then 34 12 00 00.
            var bytes = new List<byte>(new byte[] { 0x32, (byte)commandId, channelIndex, (byte)accessType});
            if (value != null)
                bytes.AddRange(value);
            var mainCommunicationObjectId = DeviceDescriptor.MainCommunicationObjectId;
            // Written to property 0xCA of the main communication object with no read-back; the
            // label names the channel and command id.
            var operation = _builder.WriteProperty(0xCA, mainCommunicationObjectId, bytes.ToArray(), PropertyDataType.UnsignedChar, 1)
                .BuildOperation(AaxCommand.SetInternalValue.Render(channelIndex, commandId));
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region container-operations
        /// <summary>
        /// Writes the encoded channel with assignment 0 to property 0xCC, then reads property 0xCE;
        /// the completion callback stores the result through OnSceneConfigRead.
        /// </summary>
        private IOperation CreateSceneConfigurationOperation(byte channel)
        {
            var value = new byte[]
            {
                AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channel, 0)
            };
            return _builder.WriteProperty(0xCC, ObjectNumber, value, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(0xCE, ObjectNumber, 0x12, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(AaxCommand.ReadSceneConfig.Render(channel), null, data =>
                {
                    OnSceneConfigRead(channel, data);
                });
        }

        /// <summary>
        /// Writes the plain channel number to 0xCC, unlike the encoded byte used for scene
        /// configuration, then reads property 0xCD for OnChannelConfigurationRead.
        /// </summary>
        private IOperation CreateReadChannelConfigurationOperation(byte channel)
        {
            return _builder.WriteProperty(0xCC, ObjectNumber, new byte[] {channel}, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(0xCD, ObjectNumber, 0x03, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(AaxCommand.ReadOutputChannelConfig.Render(channel), null, data =>
                {
                    OnChannelConfigurationRead(channel, data);
                });
        }

        private IOperation CreateReadDeviceConfigurationOperation()
        {
            return _builder.ReadProperty(0xCB, ObjectNumber, 0x06, PropertyDataType.UnsignedChar, OnDeviceConfigurationRead, 1)
                .BuildOperation(AaxCommand.ReadDeviceConfig.Render());
        }

        /// <summary>
        /// Polling request for device data: writes 0x0B, the RdDevData command value, with a zero
        /// argument to property 0xC9 and hands the reply to OnDeviceData.
        /// </summary>
        private IOperation CreateReadDeviceDataOperation()
        {
            var value = new byte[] {AaxCommandsIds.RdDevData, 0x00};
            return _builder.WriteProperty(PropertyNumber, ObjectNumber, value, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(PropertyNumber, ObjectNumber, 2, PropertyDataType.UnsignedChar, OnDeviceData, 1)
                .BuildOperation(AaxCommand.RdDevData.Render());
        }

        /// <summary>
        /// Writes 0x11, the RdStateData command value, with the channel, and hands the reply to
        /// OnStateData.
        /// </summary>
        private IOperation CreateReadStateDataOperation(byte channel)
        {
            var value = new byte[] {AaxCommandsIds.RdStateData, channel};
            return _builder.WriteProperty(PropertyNumber, ObjectNumber, value, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(PropertyNumber, ObjectNumber, 8, PropertyDataType.UnsignedChar, OnStateData, 1)
                .BuildOperation(AaxCommand.RdStateData.Render(channel));
        }

        /// <summary>
        /// Writes 0x0F, the RdChData command value, with the channel; unlike the other polling
        /// builders it is public.
        /// </summary>
        public IOperation CreateReadChannelDataOperation(byte channel)
        {
            var value = new byte[] { AaxCommandsIds.RdChData, channel };
            return _builder.WriteProperty(PropertyNumber, ObjectNumber, value, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(PropertyNumber, ObjectNumber, 8, PropertyDataType.UnsignedChar, OnChannelData, 1)
                .BuildOperation(AaxCommand.RdChData.Render(channel));
        }

        /// <summary>
        /// Lazy sequence: DeviceDescriptor is read only on enumeration. Each output yields its
        /// scene read, then its channel configuration read, and the device configuration read comes
        /// last, so two outputs give five operations. Running them in order keeps list positions
        /// equal to channel numbers; running them again appends further entries instead of
        /// replacing them.
        /// </summary>
        public IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            byte channelIt = 0;
            while (channelIt < DeviceDescriptor.NumberOfOutputChannels)
            {
                yield return CreateSceneConfigurationOperation(channelIt);
                yield return CreateReadChannelConfigurationOperation(channelIt);
                channelIt++;
            }
            yield return CreateReadDeviceConfigurationOperation();
        }
        #endregion

        #region analog-inputs
        /// <summary>
        /// Same frame as SetInputValue, with the arguments in channel-first order.
        /// </summary>
        public void SetAnalogInputValue(byte channelIndex, object value)
        {
            var bytes = ((IConversionService)ConversionService).ConvertyValueToBytes(value, ChannelsConfigurations.ElementAt(channelIndex).ObjectDataType);
            SetValue(CommandId.SetInputValueCmdId, channelIndex, AccessType.ExclusiveAccess, bytes);
        }
        
        public void ResetAnalogInputValue(byte channelIndex)
        {
            SetValue(CommandId.SetInputValueCmdId, channelIndex, AccessType.ResetExistingExclusiveAccess, new byte[4]);
        }
        #endregion

        #region read-setter-wrappers-for-testability
        protected internal void OnDeviceConfigurationRead(byte[] data)
        {
            // Replaces the whole overview on every read.
            ReadConfigOverview = new AaxReadConfigOverview(data.ToArray());
        }
        
        protected internal void OnChannelConfigurationRead(byte channel, byte[] data)
        {
            // The channel argument is not stored, so the entry's position in the list stands for
            // the channel.
            _channelConfigurations.Add(new AaxChannelConfiguration(data.ToArray()));
        }
        
        protected internal void OnSceneConfigRead(byte channel, byte[] data)
        {
            // Same positional rule as the channel configurations.
            _sceneConfigurations.Add(new AaxReadSceneConfig(data.ToArray()));
        }
        #endregion
    }
}
