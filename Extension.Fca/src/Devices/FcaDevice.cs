/*
 * Talks to an FCA device by building property operations with the inherited Builder and handing
 * them to the CommunicationController. CreateOperationsToReadInitially returns one configuration
 * read per valve, output, fan, binary input, analog input and threshold, plus one binary-input
 * overview read. Each read's callback parses the reply and appends it to a per-kind list, which
 * the public properties expose. Threshold callbacks index into the analog-input list, so the
 * analog reads must finish first. Commands go out for immediate execution; the refresh methods
 * call Clear and then schedule repeated low-priority polls whose callbacks raise the matching data
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Knx.Bus.Common;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.Services;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Fca.Data;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;
using lanleLor.Fca.Model.ConfigOverviews;

namespace lanleLor.Fca.Devices
{
    /// <summary>
    /// Base class for all FCA devices.
    /// </summary>
    public abstract class FcaDevice : AnalogDeviceBase<FcaDeviceDescriptor>, IFcaDevice, IDisposable
    {
        /// <summary>
        /// Output writes carry the output index, then one of these command bytes, then a data byte;
        /// CmdOutSwitch takes open/close/toggle data and CmdOutLock takes release/lock data.
        /// </summary>
        private const byte CmdOutSwitch = 0x01;
        private const byte CmdOutLock = 0x02;
        private const byte OpenContactCommandData = 0x00;
        private const byte CloseContactCommandData = 0x01;
        private const byte ToggleContanctCommandData = 0x02;
        private const byte ReleaseOutputCommandData = 0x00;
        private const byte LockOutputCommandData = 0x01;
        /// <summary>
        /// The fan writes use the same three-byte layout: fan number, command id, then data, where
        /// the data for the switch command is the speed itself.
        /// </summary>
        private const byte FanSwitchCommandId = 0x01;
        private const byte FanLockCommandId = 0x02;
        private const byte ReleaseFanCmd = 0x00;
        private const byte LockFanCmd = 0x01;

        /// <summary>
        /// Filled only by the initial-read callbacks, one entry appended per successful reply;
        /// nothing in this class removes entries, so running the initial operations twice leaves
        /// two sets.
        /// </summary>
        private readonly List<FcaValveDeviceChannelConfiguration> _valvesConfigurations =
            new List<FcaValveDeviceChannelConfiguration>();

        private readonly List<OutputChannelConfiguration> _outputChannelConfigurations =
            new List<OutputChannelConfiguration>();

        private readonly List<FanChannelConfiguration> _fanChannelConfigurations =
            new List<FanChannelConfiguration>();

        private readonly List<FcaBinaryInputChannelConfiguration> _inputChannelConfigurations =
            new List<FcaBinaryInputChannelConfiguration>();

        /// <summary>
        /// Protected so derived devices can fill it too; the threshold callback reaches entries by
        /// position, so entry n must be the configuration of analog channel n.
        /// </summary>
        protected readonly List<AnalogInputChannelConfiguration> AnalogInputConfigurationsInternal =
            new List<AnalogInputChannelConfiguration>();

        /// <summary>
        /// The descriptor starts empty here; its channel counts and object indexes are read later
        /// by the operation builders, so it must be filled before CreateOperationsToReadInitially
        /// is called.
        /// </summary>
        protected FcaDevice(ushort deviceType, ICommunicationController communicationController,
            IConversionService conversionService) : base(
            communicationController, conversionService)
        {
            DeviceType = deviceType;
            DeviceDescriptor = new FcaDeviceDescriptor();
            ChannelInformation = new FcaChannelInformation(this);
            ScallingService = new DefaultScallingService();
        }

        /// <summary>
        /// Every configuration read has two steps: write the channel index to one property to
        /// select the channel, then read a fixed-size block from another property of the same
        /// object. Here the block is 0x35 bytes.
        /// </summary>
        private IOperation CreateReadValveConfigurationOperation(byte valveIndex)
        {
            return Builder
                .WriteProperty(0xCC, DeviceDescriptor.ValveDevicesObjectIndex, new[] {valveIndex})
                .ReadProperty(0xCD, DeviceDescriptor.ValveDevicesObjectIndex, 0x35)
                .BuildOperation(Operation.ReadValveConfiguration.Render(valveIndex), null,
                    data => _valvesConfigurations.Add(new FcaValveDeviceChannelConfiguration(data)));
        }

        /// <summary>
        /// Output configurations are selected through property 0xC8 and read from 0xCB as a
        /// 0x0A-byte block.
        /// </summary>
        private IOperation CreateReadOutputConfigurationOperation(byte outputIndex)
        {
            return Builder
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex, new[] {outputIndex})
                .ReadProperty(0xCB, DeviceDescriptor.OutputDevicesObjectIndex, 0x0A)
                .BuildOperation(Operation.ReadOutputConfiguration.Render(outputIndex), null,
                    data => _outputChannelConfigurations.Add(new OutputChannelConfiguration(data)));
        }

        /// <summary>
        /// Uses the same select and read properties as outputs, but on the fan object and with a
        /// 0x1C-byte block.
        /// </summary>
        private IOperation CreateReadFanConfigurationOperation(byte fanIndex)
        {
            return Builder
                .WriteProperty(0xC8, DeviceDescriptor.FanDevicesObjectIndex, new[] {fanIndex})
                .ReadProperty(0xCB, DeviceDescriptor.FanDevicesObjectIndex, 0x1C)
                .BuildOperation(Operation.ReadFanConfiguration.Render(fanIndex), null,
                    data => _fanChannelConfigurations.Add(new FanChannelConfiguration(data)));
        }

        /// <summary>
        /// Binary inputs use the 0xCC/0xCD select-and-read pair, like valves, and read a 0x17-byte
        /// block.
        /// </summary>
        private IOperation CreateReadBinaryInputConfigurationOperation(byte inputIndex)
        {
            return Builder
                .WriteProperty(0xCC, DeviceDescriptor.BinaryInputsObjectIndex, new[] {inputIndex})
                .ReadProperty(0xCD, DeviceDescriptor.BinaryInputsObjectIndex, 0x17)
                .BuildOperation(Operation.ReadBinaryInputConfiguration.Render(inputIndex), null,
                    data => _inputChannelConfigurations.Add(new FcaBinaryInputChannelConfiguration(data)));
        }

        /// <summary>
        /// Each AddRange enumerates its query at once, so the channel counts are taken from the
        /// descriptor when this method runs. The list order is the execution order the threshold
        /// callbacks depend on.
        /// </summary>
        public override IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            var result = new List<IOperation>();

            // The byte cast keeps channel indexes in 0–255; a count of zero adds no operations for
            // that kind.
            result.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfValveDeviceChannels)
                .Select(valveIndex => CreateReadValveConfigurationOperation((byte)valveIndex)));

            // Outputs and fans share one count, so with 2 such channels this adds output reads 0
            // and 1, and the next step adds fan reads 0 and 1.
            result.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfFanOrOutputChannels)
                .Select(outputIndex => CreateReadOutputConfigurationOperation((byte)outputIndex)));

            result.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfFanOrOutputChannels)
                .Select(outputIndex => CreateReadFanConfigurationOperation((byte)outputIndex)));

            result.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels)
                .Select(inputIndex => CreateReadBinaryInputConfigurationOperation((byte)inputIndex)));

            // The analog reads are placed before the threshold reads because each threshold
            // callback writes into the analog configuration at its channel's position.
            result.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels)
                .Select(inputIndex => CreateReadAnalogInputConfigurationOperation((byte)inputIndex)));

            // This yields channels times thresholds operations in channel-major order. For
            // example, 2 channels with 3 thresholds gives (0,0),(0,1),(0,2),(1,0),(1,1),(1,2).
            result.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels)
                .SelectMany(inputChannel => Enumerable.Range(0, DeviceDescriptor.NumberOfThresholdsPerChannel)
                    .Select(thresholdNumber =>
                        CreateReadThresholdConfigurationOperation((byte)inputChannel, (byte)thresholdNumber))));

            // Reads a fixed object index rather than a descriptor index; the 0x04 argument matches
            // the 4-byte length the callback accepts.
            result.Add(Builder
                .ReadProperty(0xCB, 0x09, 0x04, PropertyDataType.UnsignedChar,
                    data =>
                    {
                        // A null reply or one of any other length is ignored, so the overview
                        // keeps its previous value, which starts out null.
                        if (data is {Length: 4})
                        {
                            FcaBinaryInputsReadCfgOverview = new FcaBinaryInputsReadCfgOverview(data);
                        }
                    })
                .BuildOperation(Operation.ReadConfigBinaryInputs.Render()));

            return result;
        }

        /// <summary>
        /// These helpers let derived devices raise the shared events; with no subscribers the
        /// null-conditional call does nothing.
        /// </summary>
        protected void OnValveChannelDataUpdatedEvent(FcaValveData fcaValveData)
        {
            ValveChannelDataUpdatedEvent?.Invoke(this, new EventArgs<FcaValveData>(fcaValveData));
        }

        protected void OnFanDataUpdatedEvent(FcaFanData fcafanData)
        {
            FanDataEvent?.Invoke(this, new EventArgs<FcaFanData>(fcafanData));
        }

        protected void OnBinaryInputChannelDataUpdatedEvent(FcaBinaryInputData fcaBinaryInputData)
        {
            BinaryInputChannelDataUpdatedEvent?.Invoke(this,
                new EventArgs<FcaBinaryInputData>(fcaBinaryInputData));
        }

        protected void OnOutputChannelDataUpdatedEvent(FcaOutputData fcaOutputData)
        {
            OutputChannelDataUpdatedEvent?.Invoke(this, new EventArgs<FcaOutputData>(fcaOutputData));
        }

        protected void OnChannelPrioritiesUpdatedEvent(ChannelPriorities channelPriorities)
        {
            ChannelPrioritiesUpdatedEvent?.Invoke(this, new EventArgs<ChannelPriorities>(channelPriorities));
        }

        public event EventHandler<EventArgs<FcaValveData>>? ValveChannelDataUpdatedEvent;

        public event EventHandler<EventArgs<FcaFanData>>? FanDataEvent;

        public event EventHandler<EventArgs<FcaBinaryInputData>>? BinaryInputChannelDataUpdatedEvent;

        public event EventHandler<EventArgs<FcaOutputData>>? OutputChannelDataUpdatedEvent;

        public event EventHandler<EventArgs<ChannelPriorities>>? ChannelPrioritiesUpdatedEvent;

        public FcaValvesReadCfgOverview? FcaValvesReadCfgOverview { get; private set; }

        public FcaBinaryInputsReadCfgOverview? FcaBinaryInputsReadCfgOverview { get; private set; }

        /// <summary>
        /// These properties return the live lists rather than copies, so a caller holding one sees
        /// entries added by later callbacks.
        /// </summary>
        public IEnumerable<FcaValveDeviceChannelConfiguration> ValveChannelConfigurations => _valvesConfigurations;

        public IEnumerable<OutputChannelConfiguration> OutputChannelConfigurations => _outputChannelConfigurations;

        public IEnumerable<FanChannelConfiguration> FanChannelConfigurations => _fanChannelConfigurations;

        public IEnumerable<AnalogInputChannelConfiguration> AnalogInputChannelConfigurations =>
            AnalogInputConfigurationsInternal;

        public IEnumerable<FcaBinaryInputChannelConfiguration> BinaryInputChannelConfigurations =>
            _inputChannelConfigurations;

        public ushort DeviceType { get; }

        public System.Version? ApplicationVersion { get; set; }

        /// <summary>
        /// The write selects the channel with the value that the shared encoder builds from the
        /// channel index and threshold 0; the reply is 0x0C bytes.
        /// </summary>
        protected IOperation CreateReadAnalogInputConfigurationOperation(byte inputIndex)
        {
            return Builder
                .WriteProperty(0xCC, DeviceDescriptor.AnalogInputsObjectIndex,
                    new[] {AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(inputIndex, 0)})
                .ReadProperty(0xCD, DeviceDescriptor.AnalogInputsObjectIndex, 0x0C)
                .BuildOperation(Operation.ReadAnalogInputConfiguration.Render(inputIndex), null,
                    data => AnalogInputConfigurationsInternal.Add(new AnalogInputChannelConfiguration(data)));
        }

        /// <summary>
        /// The selector packs both channel and threshold number through the same encoder. The
        /// callback replaces the slot at position thresholdNumber in the channel's
        /// ThresholdConfigurations, so that slot must already exist and the channel's analog
        /// configuration must already be in the list.
        /// </summary>
        protected override IOperation CreateReadThresholdConfigurationOperation(byte channelIndex,
            byte thresholdNumber)
        {
            return Builder
                .WriteProperty(0xCC, DeviceDescriptor.ThresholdsConfigurationObjectIndex,
                    new[] {AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, thresholdNumber)})
                .ReadProperty(0xCE, DeviceDescriptor.ThresholdsConfigurationObjectIndex, 0x20)
                .BuildOperation(Operation.ReadThresholdConfiguration.Render(channelIndex, thresholdNumber), null, data =>
                    AnalogInputConfigurationsInternal.ElementAt(channelIndex).ThresholdConfigurations[
                            thresholdNumber] =
                        new ThresholdConfiguration(data));
        }

        /// <summary>
        /// Sends a single write (index, lock command, lock data) and leaves the contact state
        /// unchanged.
        /// </summary>
        public void LockOutput(byte outputIndex)
        {
            var lockOutputOperation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex,
                    new[] {outputIndex, CmdOutLock, LockOutputCommandData})
                .BuildOperation(Operation.LockOutput.Render(outputIndex));

            CommunicationController.ScheduleOperationForImmediateExecution(lockOutputOperation);
        }

        /// <summary>
        /// The same write as LockOutput with release data, which undoes a lock set here or by
        /// OpenContact and CloseContact.
        /// </summary>
        public void ReleaseOutput(byte outputIndex)
        {
            var releaseOutputOperation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex,
                    new[] {outputIndex, CmdOutLock, ReleaseOutputCommandData})
                .BuildOperation(Operation.ReleaseOutput.Render(outputIndex));

            CommunicationController.ScheduleOperationForImmediateExecution(releaseOutputOperation);
        }

        /// <summary>
        /// Unlike OpenContact and CloseContact, this sends only the switch command with no lock
        /// write before it.
        /// </summary>
        public void ToggleContact(byte outputIndex)
        {
            var toggleContactOperation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex,
                    new[] {outputIndex, CmdOutSwitch, ToggleContanctCommandData})
                .BuildOperation(Operation.ToggleOutput.Render(outputIndex));

            CommunicationController.ScheduleOperationForImmediateExecution(toggleContactOperation);
        }

        /// <summary>
        /// Three writes in one operation: select the output by index alone, lock it, then send the
        /// switch command with open data. Locking comes before switching, so the output stays
        /// locked after it opens until ReleaseOutput is called.
        /// </summary>
        public void OpenContact(byte outputIndex)
        {
            var openContactOperation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex, new[] {outputIndex})
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex,
                    new[] {outputIndex, CmdOutLock, LockOutputCommandData})
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex,
                    new[] {outputIndex, CmdOutSwitch, OpenContactCommandData})
                .BuildOperation(Operation.OpenOutput.Render(outputIndex));

            CommunicationController.ScheduleOperationForImmediateExecution(openContactOperation);
        }

        /// <summary>
        /// Identical sequence to OpenContact except that the last write carries close data.
        /// </summary>
        public void CloseContact(byte outputIndex)
        {
            var closeContactOperation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex, new[] {outputIndex})
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex,
                    new[] {outputIndex, CmdOutLock, LockOutputCommandData})
                .WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex,
                    new[] {outputIndex, CmdOutSwitch, CloseContactCommandData})
                .BuildOperation(Operation.CloseOutput.Render(outputIndex));

            CommunicationController.ScheduleOperationForImmediateExecution(closeContactOperation);
        }

        /// <summary>
        /// The channel is encoded as if it were threshold 0 of an input channel and placed third in
        /// a five-byte payload after two fixed bytes. The fourth byte is 0x02 and the fifth is the
        /// requested value.
        /// </summary>
        public void SetValveValue(byte channelIndex, byte value)
        {
            var valveDeviceValveNumber = AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, 0);
            // The list is copied straight back into an array, so the bytes written are exactly the
            // five listed here.
            var arrayList = new List<byte>(new byte[] {0x32, 0x0B, valveDeviceValveNumber, 0x02, value});
            var setValveOperation = Builder
                .WriteProperty(0xCA, DeviceDescriptor.ValveDevicesObjectIndex, arrayList.ToArray())
                .BuildOperation(Operation.SetValveValue.Render(channelIndex));

            CommunicationController.ScheduleOperationForImmediateExecution(setValveOperation);
        }


        /// <summary>
        /// Uses the set payload's first three bytes followed by 0x00 and no value byte, so the
        /// written block is one byte shorter than SetValveValue's.
        /// </summary>
        public void ResetValveValue(byte channelIndex)
        {
            var valveDeviceValveNumber = AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, 0);
            var arrayList = new List<byte>(new byte[] {0x32, 0x0B, valveDeviceValveNumber, 0x00});
            var setValveOperation = Builder
                .WriteProperty(0xCA, DeviceDescriptor.ValveDevicesObjectIndex, arrayList.ToArray())
                .BuildOperation(Operation.ResetValveValue.Render(channelIndex));

            CommunicationController.ScheduleOperationForImmediateExecution(setValveOperation);
        }

        /// <summary>
        /// Selects the output and then reads a 3-byte status block. Every reply raises
        /// OutputChannelDataUpdatedEvent directly with the parsed data, without going through
        /// OnOutputChannelDataUpdatedEvent.
        /// </summary>
        public void ScheduleOutputDataRefresh(byte outputIndex)
        {
            var operation = Builder.WriteProperty(0xC8, DeviceDescriptor.OutputDevicesObjectIndex, new[] {outputIndex})
                .ReadProperty(0xCA, DeviceDescriptor.OutputDevicesObjectIndex, 0x03)
                .BuildOperation(Operation.ReadOutputStatus.Render(outputIndex), null,
                    data => OutputChannelDataUpdatedEvent?.Invoke(
                        this,
                        new EventArgs<FcaOutputData>(new FcaOutputData(data))
                    ));

            // Clear runs before the new poll is scheduled, and the poll is then scheduled to
            // repeat at low priority.
            CommunicationController.Clear();
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Repeated);
        }

        /// <summary>
        /// Binary input status uses one property for both steps: write the selector 0x0F and the
        /// input index to 0xC9, then read 4 bytes back from 0xC9.
        /// </summary>
        public void ScheduleBinaryInputDataRefresh(byte inputIndex)
        {
            var operation = Builder
                .WriteProperty(0xC9, DeviceDescriptor.BinaryInputsObjectIndex, new byte[] {0x0F, inputIndex})
                .ReadProperty(0xC9, DeviceDescriptor.BinaryInputsObjectIndex, 0x04)
                .BuildOperation(Operation.ReadBinaryInputStatus.Render(inputIndex), null,
                    data => BinaryInputChannelDataUpdatedEvent?.Invoke(
                        this,
                        new EventArgs<FcaBinaryInputData>(new FcaBinaryInputData(data))
                    ));

            CommunicationController.Clear();
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Repeated);
        }

        /// <summary>
        /// Follows the output refresh pattern on the fan object, reading a 6-byte status block.
        /// </summary>
        public void ScheduleFanDataRefresh(byte outputIndex)
        {
            var operation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.FanDevicesObjectIndex, new[] {outputIndex})
                .ReadProperty(0xCA, DeviceDescriptor.FanDevicesObjectIndex, 0x06)
                .BuildOperation(Operation.ReadFanStatus.Render(outputIndex), null,
                    data => FanDataEvent?.Invoke(
                        this,
                        new EventArgs<FcaFanData>(new FcaFanData(data))
                    ));

            CommunicationController.Clear();
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Repeated);
        }

        /// <summary>
        /// Builds two polls for the same channel: a status poll with selector 0x0F that returns 4
        /// bytes, and a priority poll with selector 0x10 that returns 3 bytes.
        /// </summary>
        public void ScheduleValveDataRefresh(byte outputIndex)
        {
            var operation = Builder
                .WriteProperty(0xC9, DeviceDescriptor.ValveDevicesObjectIndex, new byte[] {0x0F, outputIndex})
                .ReadProperty(0xC9, DeviceDescriptor.ValveDevicesObjectIndex, 0x04)
                .BuildOperation(Operation.ReadValveStatus.Render(outputIndex), null,
                    data => ValveChannelDataUpdatedEvent?.Invoke(
                        this,
                        new EventArgs<FcaValveData>(new FcaValveData(data))
                    ));

            var priorityOperation = Builder
                .WriteProperty(0xC9, DeviceDescriptor.ValveDevicesObjectIndex, new byte[] {0x10, outputIndex})
                .ReadProperty(0xC9, DeviceDescriptor.ValveDevicesObjectIndex, 0x03)
                .BuildOperation(Operation.ReadChannelPriorities.Render(outputIndex), null,
                    data => ChannelPrioritiesUpdatedEvent?.Invoke(
                        this,
                        new EventArgs<ChannelPriorities>(new ChannelPriorities(data))
                    ));

            // One Clear runs before both Schedule calls, so both repeated polls are added after it
            // and run together for this channel.
            CommunicationController.Clear();
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Repeated);
            CommunicationController.Schedule(priorityOperation, Priority.Low, ExecutionMode.Repeated);
        }

        /// <summary>
        /// Locks the fan, then sends the speed as the switch data, both in one operation. The name
        /// is built from the arguments, so speed 3 on fan 1 gives "SwitchToSpeed3.Fan1".
        /// </summary>
        public void SwitchOnSpeed(byte fanNumber, byte speed)
        {
            var switchOnSpeedOperation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.FanDevicesObjectIndex,
                    new[] {fanNumber, FanLockCommandId, LockFanCmd})
                .WriteProperty(0xC8, DeviceDescriptor.FanDevicesObjectIndex, new[] {fanNumber, FanSwitchCommandId, speed})
                .BuildOperation($"SwitchToSpeed{speed}.Fan{fanNumber}");

            CommunicationController.ScheduleOperationForImmediateExecution(switchOnSpeedOperation);
        }

        /// <summary>
        /// Sends only the lock command with release data and no speed write; fan 1 gives the
        /// operation name "Release1.Fan".
        /// </summary>
        public void ReleaseFan(byte fanNumber)
        {
            var releaseFanOperation = Builder
                .WriteProperty(0xC8, DeviceDescriptor.FanDevicesObjectIndex,
                    new[] {fanNumber, FanLockCommandId, ReleaseFanCmd})
                .BuildOperation($"Release{fanNumber}.Fan");
            
            CommunicationController.ScheduleOperationForImmediateExecution(releaseFanOperation);
        }

        public bool ChannelsBAndDAvailable { get; private set; }

        /// <summary>
        /// The explicit interface member returns the same descriptor instance the base class holds.
        /// </summary>
        FcaDeviceDescriptor IFcaDevice.DeviceDescriptor => DeviceDescriptor;
    }
}
