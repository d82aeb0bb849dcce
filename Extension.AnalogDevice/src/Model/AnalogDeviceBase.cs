/*
 * Base model for an analog device that turns requests into property write and read operations and
 * hands them to the communication controller. Setting a value builds a write frame and runs it
 * immediately. A refresh queues a selector write followed by a read, at high priority. Read
 * responses come back through callbacks that parse them and either raise the matching event or
 * append parsed configurations to the calculation and logic lists. Derived classes fill
 * ChannelsConfigurations, ChannelInformation and ScallingService, and supply the
 * threshold-configuration read and the initial reads.
 */
namespace lanleLor.AnalogDevice.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using lanleLor.AnalogDevice.Communication.Parsers;
    using lanleLor.AnalogDevice.EventArgs;
    using lanleLor.AnalogDevice.Interfaces;
    using lanleLor.Base;
    using lanleLor.Base.Device;
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.Interfaces.Communication;
    using lanleLor.Base.Logger;
    using lanleLor.Base.ViewModels;
    using lanleLor.Communication.PropertiesGenerator;
    using lanleLor.Utils;

    using Knx.Bus.Common;

    public abstract class AnalogDeviceBase<TDevDescr> : NotifyPropertyChanged, IAnalogDevice where TDevDescr : IAnalogDeviceDescriptor, new()
    {
        /// <summary>
        /// Second byte of a WrSetValue frame: 0x0A is used for binary inputs and 0x0B for scaled
        /// analog values. ValueSetterServiceBase declares the same two values.
        /// </summary>
        protected internal const byte SetPhysicalInputValueCommandId = 0x0A;
        protected internal const byte SetScaledObjectValueCommandId = 0x0B;

        private IReadConfigOverview _readConfigOverview;
        private RdDateTime _rdDateTime;

        /// <summary>
        /// One builder instance is shared by every method here that creates an operation.
        /// </summary>
        protected readonly IBuilder Builder = new OperationBasedBuilder();
        protected readonly AnalogDevicePropertiesNamesGenerator<TDevDescr> AnalogDevicePropertiesNamesGenerator;
        protected readonly ICommunicationController CommunicationController;

        protected Logger Logger = Logger.GetLogger();

        /// <summary>
        /// Filled by the callbacks of the calculation and logic configuration reads. Nothing in
        /// this class clears them, so running those reads again appends a second set of entries.
        /// </summary>
        protected List<CalculationConfiguration> CalculationConfigurationsList = new List<CalculationConfiguration>();
        protected List<LogicConfiguration> LogicConfigurationsList = new List<LogicConfiguration>();

        protected AnalogDeviceBase(ICommunicationController communicationController, IConversionService conversionService)
        {
            CommunicationController = communicationController;
            // The descriptor is built with its parameterless constructor rather than taken from
            // the container. Derived classes can replace it through the protected internal setter.
            DeviceDescriptor = new TDevDescr();
            ConversionService = conversionService;
        }

        /// <summary>
        /// Derived classes define how the configuration of one threshold of one channel is read.
        /// </summary>
        protected abstract IOperation CreateReadThresholdConfigurationOperation(byte channelIndex, byte thresholdNumber);

        public TDevDescr DeviceDescriptor
        {
            get;
            protected internal set;
        }

        /// <summary>
        /// Exposes the same descriptor through the non-generic interface.
        /// </summary>
        public IAnalogDeviceDescriptor GenericDeviceDescriptor => DeviceDescriptor;

        public event EventHandler<EventArgs<ChannelData>> ChannelDataUpdatedEvent;
        public event EventHandler<EventArgs<ThresholdData>> ThresholdDataUpdatedEvent;
        public event EventHandler<EventArgs<CalculationData>> CalculationDataEvent;
        public event EventHandler<EventArgs<LogicData>> LogicDataEvent;

        public int NumberOfLoggerInstances{ get; protected set; }

        public IReadConfigOverview ReadConfigOverview
        {
            get { return _readConfigOverview; }
            set
            {
                _readConfigOverview = value;
                OnPropertyChanged();
            }
        }

        public RdDateTime RdDateTime
        {
            get { return _rdDateTime; }
            set
            {
                _rdDateTime = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<ChannelConfiguration> ChannelsConfigurations{ get; protected internal set; }
        public IEnumerable<CalculationConfiguration> CalculationConfigurations => CalculationConfigurationsList;
        public IEnumerable<LogicConfiguration> LogicConfigurations => LogicConfigurationsList;

        public IConversionService ConversionService { get; }
        public IChannelInformation ChannelInformation { get; protected set; }
        public IScallingService ScallingService { get; protected set; }

        /// <summary>
        /// Response handler for the channel data read in ScheduleAnalogInputDataRefresh. It parses
        /// the raw bytes and raises ChannelDataUpdatedEvent through the overload below, which
        /// derived classes can override to intercept parsed data.
        /// </summary>
        protected virtual void OnChannelDataUpdate(byte[] channelDataRawBytes)
        {
            OnChannelDataUpdate(new ChannelData(channelDataRawBytes));
        }

        protected virtual void OnChannelDataUpdate(ChannelData channelData)
        {
            ChannelDataUpdatedEvent?.Invoke(this, new EventArgs<ChannelData>(channelData));
        }

        protected void OnThresholdDataUpdate(ThresholdData thresholdData)
        {
            ThresholdDataUpdatedEvent?.Invoke(this, new EventArgs<ThresholdData>(thresholdData));
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Drops queued operations on the controller. ScheduleCalculatorsDataRefresh makes the same
        /// call before queueing its reads.
        /// </summary>
        public void ClearCommunication()
        {
            CommunicationController.Clear(false);
        }

        /// <summary>
        /// Writes a frame to property 0xCA of the main communication object. The frame holds
        /// WrSetValue, the ThresholdPosition value cast to a byte, the channel and threshold number
        /// packed into one byte, a literal 1, and then the value converted to the given data type.
        /// The operation is named through Render, for example SetThreshold.2.1 followed by the
        /// position, and it runs immediately instead of waiting in the priority queue.
        /// </summary>
        public virtual void SetThresholdValue(byte channelIndex, byte thresholdNumber, ThresholdPosition thresholdPosition,
            int newValue, AnalogObjectDataType objectDataType)
        {
            byte thresholdPositionCommandId = (byte)thresholdPosition;
            byte encodedChannelIndex = Utils.EncodeInputChannelAndThresholdNumber(channelIndex, thresholdNumber);
            var targetData = new List<byte> { ReadDataCommandsIds.WrSetValue, thresholdPositionCommandId, encodedChannelIndex, 1 };
            byte[] valueBytes = ConversionService.ConvertyValueToBytes(newValue, objectDataType);
            targetData.AddRange(valueBytes);
            IOperation operation = Builder
                .WriteProperty(0xCA, DeviceDescriptor.MainCommunicationObjectId, targetData.ToArray())
                .BuildOperation(Operation.SetThreshold.Render(channelIndex, thresholdNumber, thresholdPosition));
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }

        /// <summary>
        /// Shared by set and reset. The channel is packed with threshold number 0, the fourth byte
        /// carries the access type, and the value is always converted as a 32-bit float whatever
        /// the channel's configured type. The frame goes to property 0xCA of the analog inputs
        /// object and runs immediately.
        /// </summary>
        private void ControlAnalogInputValue(byte channelIndex, object value, Operation operation, AccessType accessType)
        {
            byte encodedChannelIndex = Utils.EncodeInputChannelAndThresholdNumber(channelIndex, 0);
            List<byte> targetData = new List<byte> { ReadDataCommandsIds.WrSetValue, SetScaledObjectValueCommandId, encodedChannelIndex, (byte)accessType };
            byte[] valueBytes = ConversionService.ConvertyValueToBytes(value, AnalogObjectDataType.BIT32_FLOAT);
            targetData.AddRange(valueBytes);
            IOperation writeOperation = Builder
                .WriteProperty(0xCA, DeviceDescriptor.AnalogInputsObjectIndex, targetData.ToArray())
                .BuildOperation(operation.Render(channelIndex));
            CommunicationController.ScheduleOperationForImmediateExecution(writeOperation);
        }

        public virtual void SetAnalogInputValue(byte channelIndex, object value)
        {
            ControlAnalogInputValue(channelIndex, value, Operation.SetAnalogInputValue, AccessType.ExclusiveAccess);
        }

        public virtual void ResetAnalogInputValue(byte channelIndex)
        {
            // Sends 0 as the value so the reset frame keeps the layout of a set frame; only the
            // ResetExistingExclusiveAccess access type differs.
            ControlAnalogInputValue(channelIndex, 0, Operation.ResetAnalogInputValue, AccessType.ResetExistingExclusiveAccess);
        }

        /// <summary>
        /// Combines two steps in one operation. Writing the packed calculator index to property
        /// 0xCC selects the calculator, then reading property 0xCF returns its configuration, which
        /// the callback parses and appends to CalculationConfigurationsList. Callers must schedule
        /// the returned operation themselves.
        /// </summary>
        protected IOperation CreateReadCalculationConfigurationOperation(byte calculatorIndex)
        {
            return Builder
                .WriteProperty(0xCC, DeviceDescriptor.CalculatorsObjectsIndex, new[] { Utils.EncodeInputChannelAndThresholdNumber(calculatorIndex, 0) })
                .ReadProperty(0xCF, DeviceDescriptor.CalculatorsObjectsIndex, 0x10)
                .BuildOperation(Operation.ReadCalculatorConfiguration.Render(calculatorIndex), null, data =>
                {
                    CalculationConfigurationsList.Add(new CalculationConfiguration(data));
                });
        }

        /// <summary>
        /// Uses the same selector-then-read pattern as the calculation read, reading property 0xD0
        /// and appending to LogicConfigurationsList.
        /// </summary>
        protected IOperation CreateReadLogicConfigurationOperation(byte index)
        {
            return Builder
                .WriteProperty(0xCC, DeviceDescriptor.LogicObjectsIndex,
                    new[] { Utils.EncodeInputChannelAndThresholdNumber(index, 0) })
                .ReadProperty(0xD0, DeviceDescriptor.LogicObjectsIndex, 0x0D)
                .BuildOperation(Operation.ReadLogicConfiguration.Render(index), null,
                    data => { LogicConfigurationsList.Add(new LogicConfiguration(data)); });
        }

        public void SetBinaryInputValue(byte channelIndex, byte value)
        {
            // Unlike the analog paths, the channel index goes out unpacked, followed by 0x02 and
            // the single value byte.
            var targetData = new List<byte> { ReadDataCommandsIds.WrSetValue, SetPhysicalInputValueCommandId, channelIndex, 0x02, value };
            IOperation operation = Builder
                .WriteProperty(0xCA, DeviceDescriptor.BinaryInputsObjectIndex, targetData.ToArray())
                .BuildOperation(Operation.SetBinaryInputValue.Render(channelIndex));
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void ResetBinaryInputValue(byte channelIndex)
        {
            // Reset uses mode byte 0x00 and carries no value byte, so its frame is one byte
            // shorter than the set frame.
            var targetData = new List<byte> { ReadDataCommandsIds.WrSetValue, SetPhysicalInputValueCommandId, channelIndex, 0x00 };

            IOperation operation = Builder
                .WriteProperty(0xCA, DeviceDescriptor.BinaryInputsObjectIndex, targetData.ToArray())
                .BuildOperation(Operation.ResetBinaryInputValue.Render(channelIndex));
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void ScheduleCalculatorsDataRefresh()
        {
            // Clears the controller first, so reads queued earlier are dropped before the
            // calculator reads are added.
            CommunicationController.Clear(false);
            // Queues one read per calculation instance, with indices 0 to
            // NumberOfCalculationInstances minus 1; with 3 instances, calculators 0, 1 and 2 are
            // read. Each index is cast to a byte and sent unpacked, and each response raises
            // CalculationDataEvent. With zero instances nothing is queued, but the clear still
            // happens.
            Enumerable.Range(0, DeviceDescriptor.NumberOfCalculationInstances).ForEach(calcultatorIdx =>
            {
                IOperation readData = Builder
                    .WriteProperty(0xC9, DeviceDescriptor.CalculatorsObjectsIndex, new byte[] { ReadDataCommandsIds.RdCalcData, (byte)calcultatorIdx })
                    .ReadProperty(0xC9, DeviceDescriptor.CalculatorsObjectsIndex, 0x07)
                    .BuildOperation(Operation.ReadCalculatorData.Render((byte)calcultatorIdx), null, data =>
                    {
                        CalculationDataEvent?.Invoke(this, new EventArgs<CalculationData>(new CalculationData(data)));
                    });

                CommunicationController.Schedule(readData, Priority.High);
            });
        }

        /// <summary>
        /// Queues the channel data read and then one read per threshold, all at high priority and
        /// without clearing the controller first.
        /// </summary>
        public void ScheduleAnalogInputDataRefresh(byte inputIndex)
        {
            IOperation readChannelDataOperation = Builder
                .WriteProperty(0xC9, DeviceDescriptor.AnalogInputsObjectIndex, new byte[] { ReadDataCommandsIds.RdChData, inputIndex })
                .ReadProperty(0xC9, DeviceDescriptor.AnalogInputsObjectIndex, 0x09)
                .BuildOperation(Operation.ReadAnalogInputData.Render(inputIndex), null, OnChannelDataUpdate);

            CommunicationController.Schedule(readChannelDataOperation, Priority.High);

            // With 4 thresholds per channel, 5 operations are queued in total: the channel read
            // plus thresholds 0 to 3, each threshold packed together with the input index.
            for (int thresholdNumber = 0; thresholdNumber < DeviceDescriptor.NumberOfThresholdsPerChannel; thresholdNumber++)
            {
                IOperation readData = Builder
                .WriteProperty(0xC9, DeviceDescriptor.ThresholdsDataObjectIndex, new[] {
                    (byte)ReadDataCommandsIds.RdTrsData,
                    Utils.EncodeInputChannelAndThresholdNumber(inputIndex, thresholdNumber)
                })
                .ReadProperty(0xC9, DeviceDescriptor.ThresholdsDataObjectIndex, 0x0C)
                .BuildOperation(Operation.ReadThresholdData.Render(inputIndex, (byte)thresholdNumber), null,
                    data => { OnThresholdDataUpdate(new ThresholdData(data)); });
                CommunicationController.Schedule(readData, Priority.High);
            }
        }

        /// <summary>
        /// Default of no initial reads; derived classes override it to supply them.
        /// </summary>
        public virtual IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            return Enumerable.Empty<IOperation>();
        }

        /// <summary>
        /// Reads each logic instance from object index 5, given as a literal rather than
        /// DeviceDescriptor.LogicObjectsIndex. The handler is attached to ReadProperty instead of
        /// BuildOperation and copies the data into an array before parsing. Names come from
        /// interpolation, such as Read.LogicInstance2.Data, and the controller is not cleared
        /// first.
        /// </summary>
        public void ScheduleLogicCalculatorsRefresh()
        {
            for (int index = 0; index < DeviceDescriptor.NumberOfLogicInstances; index++)
            {
                var readData = Builder
                    .WriteProperty(0xC9, 5, new[] { Utils.EncodeInputChannelAndThresholdNumber(index, 0) })
                    .ReadProperty(0xC9, 5, 0x03, PropertyDataType.ARRAY_OF_BYTES, data =>
                    {
                        LogicDataEvent?.Invoke(this, new EventArgs<LogicData>(new LogicData(data.ToArray())));
                    })
                    .BuildOperation($"Read.LogicInstance{index}.Data");
                CommunicationController.Schedule(readData, Priority.High);
            }
        }
    }
}
