/*
 * Base of every DALI gateway device. It talks to the gateway through one KNX interface object and
 * one property (object 7, property 201 on the new generation): a request frame is written and the
 * 10-byte answer read back, an executed command is written alone. It keeps the state of each output
 * (used addresses, failures, groups, configurations), schedules the one-time and cyclic reads the
 * DALI tabs need through the communication controller and hands each answer on as an event.
 * Gateway families override the Create* methods where their frames differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Extension.DALI.Communication;
using Extension.DALI.Events;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Model.Configuration;
using Knx.Bus.Common;
using Knx.Falcon;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.Devices
{
    /// <summary>
    /// Holds one DaliOutput per output in OutputsInternal, indexed by the channel byte. Most
    /// methods index that array directly, so a channel at or above NumberOfDaliOutputs throws
    /// IndexOutOfRangeException. Read answers update the outputs before the matching event is
    /// raised.
    /// </summary>
    public abstract class DaliDevice : IDaliDevice, IReportableDaliDevice
    {
        #region Constants

        /// <summary>
        /// Every read built here asks for this many bytes, and GetDataVerificator rejects answers
        /// of any other length.
        /// </summary>
        protected const byte DaliResponseLength = 10;

        /// <summary>
        /// Ballasts and groups are read in packages of seven items per answer.
        /// </summary>
        protected const byte ItemsInOnePackage = 7;

        #endregion

        #region Fields

        /// <summary>
        /// Built with the same object and property as the Builder chains below, so operations from
        /// both sources address the same gateway property.
        /// </summary>
        private readonly PropertiesGenerator _propertiesGenerator;

        #endregion

        #region Constructors

        protected DaliDevice(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator,
            byte numberOfDaliOutputs, byte numberOfBallastsPerOutput, byte numberOfGroupsPerOutput, byte communicationObject, byte communicationProperty)
        {
            HelpDisplayer = helpDisplayer;
            CommunicationController = communicationController;
            EventAggregator = eventAggregator;
            NumberOfDaliOutputs = numberOfDaliOutputs;
            NumberOfBallastsPerOutput = numberOfBallastsPerOutput;
            NumberOfGroupsPerOutput = numberOfGroupsPerOutput;
            CommunicationObject = communicationObject;
            CommunicationProperty = communicationProperty;
            // BrightnessUnselected stays 0 until it is set, so selecting a group or address sends
            // 0 as the level for the rest of the output unless a caller changes it.
            Capabilities = new DeviceCapabilities();
            BrightnessSelected = 255;
            FadeTime = 1;
            // Output i is built with index i, so the array position and the channel byte always
            // agree.
            OutputsInternal = Enumerable.Range(0, numberOfDaliOutputs)
                .Select(o => new DaliOutput((byte)o, numberOfBallastsPerOutput, numberOfGroupsPerOutput))
                .ToArray();
            _propertiesGenerator = new PropertiesGenerator(false, communicationObject, communicationProperty);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so all devices share one request creator.
        /// </summary>
        public static DaliRequestCreator RequestCreator { get; } = new DaliRequestCreator();

        protected IHelpDisplayer HelpDisplayer { get; }

        protected ICommunicationController CommunicationController { get; }

        protected IEventAggregator EventAggregator { get; }

        /// <summary>
        /// Each access returns a new builder, so every Create method starts its chain from scratch.
        /// </summary>
        protected IBuilder Builder => new OperationBasedBuilder();

        protected byte CommunicationObject { get; set; }

        protected byte CommunicationProperty { get; set; }

        protected DaliOutput[] OutputsInternal { get; }

        public DeviceCapabilities Capabilities { get; }

        public IEnumerable<DaliOutput> Outputs => OutputsInternal;

        public byte NumberOfDaliOutputs { get; }

        public byte NumberOfBallastsPerOutput { get; }

        public byte NumberOfGroupsPerOutput { get; }

        public byte RecentlySelectedOutput { get; set; }

        public string DeviceName { get; set; }

        public IndividualAddress IndividualAddress { get; protected set; }

        public byte BrightnessSelected { get; set; }

        public byte BrightnessUnselected { get; set; }

        public byte FadeTime { get; set; }

        public byte FlashingPeriod { get; set; }

        public DeviceInfoStatus DeviceInfoStatus { get; protected set; }

        public string EcuVersion { get; protected set; }

        public string DaliFirmware { get; protected set; }

        /// <summary>
        /// The configuration byte the gateway reports for its monitoring parameters.
        /// </summary>
        public byte DeviceConfiguration { get; protected set; }

        #endregion

        #region Events

        public event EventHandler<CommunicationEvent> UsedAddressesRead;
        public event EventHandler<CommunicationEvent> LampFailuresRead;
        public event EventHandler<CommunicationEvent> SlaveFailuresRead;
        public event EventHandler<CommunicationEvent> SlaveCompareRead;
        public event EventHandler<CommunicationEvent> SlaveConflictsRead;
        public event EventHandler<CommunicationEvent> SlavesOnOffRead;
        public event EventHandler<CommunicationEvent> FramingErrorsRead;
        public event EventHandler<CommunicationEvent> EmergencyCapableRead;
        public event EventHandler<CommunicationEvent> ColorControlCapableRead;
        public event EventHandler<Response> ColorConfiguredBallastsRead;
        public event EventHandler<ChannelStatus> ChannelStatusRead;
        public event EventHandler<NameReadEventArgs> NameRead;
        public event EventHandler<LevelsEventsArgs> LevelsRead;
        public event EventHandler<StatusesEventArgs> DeviceStatusRead;
        public event EventHandler<StatusesEventArgs> GroupStatusRead;
        public event EventHandler<EmergencyLevelEventArgs> EmergenycLevelsRead;
        public event EventHandler<EmergencyTestStatusEventArgs> EmergencyTestStatusRead;
        public event EventHandler<EmergencyTestResultEventArgs> EmergencyTestResultRead;
        public event EventHandler<EmergencyCapabilitiesEventArgs> EmergencyCapabilitiesRead;
        public event EventHandler<GroupAction> GroupChangedEvent;
        public event EventHandler<byte> GroupConflictsResolved;
        public event EventHandler<MonitoringFlagSetForChannel> MonitoringFlagSetForChannel;
        public event EventHandler<BallastConfigurationChangedEventArgs> SlaveConfigurationChanged;
        public event EventHandler<BallastSwappedEventArgs> BallastSwappedEvent;
        public event EventHandler<SlaveTypeConfiguration> SlaveTypeRead;

        #endregion

        #region Verification

        /// <summary>
        /// An answer is valid when it is 10 bytes long and starts with the code of the request.
        /// </summary>
        protected Func<byte[], bool> GetDataVerificator(Command expectedResponseHeader)
        {
            // For example, a 10-byte answer that starts with the ReadSlaveTimers code passes for a
            // timers read. A null answer, a 9-byte answer or one with another first byte fails.
            return bytes => bytes != null && bytes.Length == DaliResponseLength && bytes[0] == (byte)expectedResponseHeader;
        }

        /// <summary>
        /// The gateway answers WorkInProgress (126) or WorkInProgressLong (125) while it still executes a command;
        /// a code above 126 (its answer, bit 7 set) means it is done.
        /// </summary>
        protected Func<byte[], bool> CheckIfNotWorkInProgress()
        {
            // Only the first byte is checked, not the length. A null or empty answer counts as
            // still working, so polling goes on.
            return bytes => bytes != null && bytes.Length != 0 && bytes[0] > 126;
        }

        #endregion

        #region Read operations

        public virtual IOperation CreateReadUsedAddresses(byte channel)
        {
            // The channel is captured in the callback because the handler needs to know which
            // output to store the answer in.
            return _propertiesGenerator.CreateReadUsedAddresses(channel, data => OnUsedAddressesRead(channel, data));
        }

        public virtual IOperation CreateRequestLampFailures(byte channel)
        {
            return _propertiesGenerator.CreateRequestLampFailures(channel, data => OnLampFailuresRead(channel, data));
        }

        public virtual IOperation CreateRequestSlaveFailures(byte channel)
        {
            return _propertiesGenerator.CreateRequestSlaveFailures(channel, data => OnSlaveFailuresRead(channel, data));
        }

        public virtual IOperation CreateRequestSlaveCompare(byte channel)
        {
            return _propertiesGenerator.CreateRequestSlaveCompare(channel, data => OnSlaveCompareRead(channel, data));
        }

        public virtual IOperation CreateReadSlaveOnOff(byte channel)
        {
            return _propertiesGenerator.CreateReadSlaveOnOffProperty(channel, data => OnSlavesOnOffRead(channel, data));
        }

        public virtual IOperation CreateRequestSlaveConflicts(byte channel)
        {
            return _propertiesGenerator.CreateRequestSlaveConflictsProperty(channel, data => OnSlaveConflictsRead(channel, data));
        }

        public virtual IOperation CreateRequestChannelStatus(byte channel)
        {
            return _propertiesGenerator.CreateRequestChannelStatus(channel, data => OnChannelStatusRead(channel, data));
        }

        public virtual IOperation CreateReadFramingErrors(byte channel)
        {
            return _propertiesGenerator.CreateReadFramingErrors(channel, data => OnFramingErrorsRead(channel, data));
        }

        public virtual IOperation CreateRequestEmergencyCapable(byte channel)
        {
            return _propertiesGenerator.CreateRequestEmergencyCapable(channel, data => OnEmergencyCapableRead(channel, data));
        }

        public virtual IOperation CreateReadGroupMembershipOperation(byte channel, byte group, Action<IEnumerable<byte>> resultHandler = null)
        {
            // A caller may redirect the answer. Without a handler, the answer updates the group's
            // members in the model and may raise GroupChangedEvent.
            return _propertiesGenerator.CreateReadGroupMembershipOperation(channel, group, resultHandler ?? (data => UpdateGroupMembership(channel, group, data)));
        }

        public virtual IOperation CreateReadItemNameOperation(GroupOrDevice groupOrDevice, byte index, byte channel)
        {
            // The default OnNameRead takes the channel and index from the answer bytes, not from
            // these captured arguments.
            return _propertiesGenerator.CreateReadItemNameOperation(groupOrDevice, index, channel, data => OnNameRead(channel, index, data));
        }

        public IOperation CreateReadLevelOperation(byte offset, byte channel, GroupOrDevice groupOrDevice, Action<IEnumerable<byte>> resultHandler = null)
        {
            // The default handler ignores the offset; ParseLevels reads everything it needs from
            // the answer.
            return _propertiesGenerator.CreateReadLevelOperation(offset, channel, groupOrDevice, resultHandler ?? (data => OnItemLevelRead(channel, data)));
        }

        public IOperation CreateReadStatus(byte channel, byte offset, GroupOrDevice groupOrDevice, Action<IEnumerable<byte>> resultHandler = null)
        {
            // No default handler is substituted here. The overview and detail schedulers pass one
            // that parses the answer and raises DeviceStatusRead.
            return _propertiesGenerator.CreateReadStatus(channel, offset, groupOrDevice, resultHandler);
        }

        public IOperation CreateReadGroupStatusOperation(byte offset, byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            return _propertiesGenerator.CreateReadGroupStatusOperation(offset, channel, resultHandler ?? (data => OnGroupStatusRead(channel, data)));
        }

        public IOperation CreateReadTimersOperation(byte index, byte channel, GroupOrDevice groupOrDevice, Action<IEnumerable<byte>> resultHandler = null)
        {
            // The request is written to the property, then 10 bytes are read back from it. The
            // answer is accepted only with the ReadSlaveTimers header. The operation name includes
            // channel, index and group or device.
            return Builder.WriteProperty(CommunicationProperty, CommunicationObject, RequestCreator.CreateRequest(channel, Command.ReadSlaveTimers, DaliRequestCreator.ToItemByte(index, groupOrDevice)), PropertyDataType.UnsignedChar, 1)
                .ReadProperty(CommunicationProperty, CommunicationObject, DaliResponseLength, PropertyDataType.UnsignedChar, resultHandler, 1)
                .BuildOperation(Command.ReadSlaveTimers.CreatePropertyName(channel, index, groupOrDevice), GetDataVerificator(Command.ReadSlaveTimers));
        }

        public IOperation CreateReadSlaveConfigProperty(byte slaveOffset, byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // By default the answer is spread over the ballast configurations of the output, one
            // byte per ballast.
            return _propertiesGenerator.CreateReadSlaveConfigProperty(slaveOffset, channel, resultHandler ?? (data => UpdateSlavesConfiguration(channel, data)));
        }

        public IOperation CreateReadEnabledSlavesOperation(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            return _propertiesGenerator.CreateReadEnabledSlavesOperation(channel, resultHandler);
        }

        public IOperation CreateReadEnabledGroupsOperation(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // Sends the same request code as the enabled-slaves read but with bit 7 set in the
            // item byte (0x80). The name is built as a group read, so it differs from
            // CreateReadEnabledSlavesOperation's operation.
            return Builder.WriteProperty(CommunicationProperty, CommunicationObject, RequestCreator.CreateRequest(channel, Command.ReadEnabledSlaves, 0x80), PropertyDataType.UnsignedChar, 1)
                .ReadProperty(CommunicationProperty, CommunicationObject, DaliResponseLength, PropertyDataType.UnsignedChar, resultHandler, 1)
                .BuildOperation(Command.ReadEnabledSlaves.CreatePropertyName(channel, 0, GroupOrDevice.Group), GetDataVerificator(Command.ReadEnabledSlaves));
        }

        public IOperation CreateReadConvertersEnabledInEts(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            return _propertiesGenerator.CreateReadConvertersEnabledInEts(channel, resultHandler);
        }

        public IOperation CreateReadEmergencyLevelOperation(byte offset, byte channel)
        {
            // The emergency handlers take only the answer bytes; the channel they report comes
            // from the answer itself.
            return _propertiesGenerator.CreateReadEmergencyLevelOperation(offset, channel, data => OnEmergencyLevelsRead(data));
        }

        public IOperation CreateReadEmergencyTestStatus(byte offset, byte channel)
        {
            return _propertiesGenerator.CreateReadEmergencyTestStatus(offset, channel, data => OnEmergencyTestStatusRead(data));
        }

        public IOperation CreateReadEmergencyTestResult(byte device, byte channel)
        {
            return _propertiesGenerator.CreateReadEmergencyTestResult(device, channel, data => OnEmergencyTestResultRead(data));
        }

        public IOperation CreateReadEmergencyCapabilities(byte offset, byte channel)
        {
            return _propertiesGenerator.CreateReadEmergencyCapabilities(offset, channel, data => OnEmergencyCapabilitiesRead(data));
        }

        public virtual IEnumerable<IOperation> CreateGroupsConfigurationOperations(byte outputIndex)
        {
            // An output without groups gets no configuration reads.
            if (NumberOfGroupsPerOutput == 0)
            {
                return Enumerable.Empty<IOperation>();
            }

            // Each offset starts a package of seven groups, and only offsets below the group count
            // are kept. With 16 groups all of 0, 7 and 14 are read, with 7 groups only 0. Offsets
            // stop at 14, so at most 21 groups are covered.
            return new[] { 0, 7, 14 }
                .Where(offset => offset < NumberOfGroupsPerOutput)
                .Select(offset => _propertiesGenerator.CreateReadGroupConfigOperation((byte)offset, outputIndex, data => UpdateGroupsConfiguration(outputIndex, data)))
                .ToList();
        }

        /// <summary>
        /// The reads of one output, each one switched on by its flag: used addresses, lamp failures, ballast failures,
        /// ballast compare, conflicts, output status, emergency converters, group memberships, ballasts on/off and the
        /// device's info status. The flags are named as the DG/S models pass them.
        /// </summary>
        public IEnumerable<IOperation> CreateOperations(byte channel, bool status, bool emergencyStatus, bool lightLevel, bool tXLevel,
            bool colorTemperature, bool colorCoordinates, bool colorRgbwaf, bool statusOfStaircaseFunction, bool rGBWAFControl, bool emergencyProgress)
        {
            // Operations are listed in the order of the flags. Two are also gated by the device:
            // the conflicts read is added only when the output has groups, and the
            // emergency-capable read only when Capabilities.EmergencyLightsCapable is set.
            var operations = new List<IOperation>();
            if (status)
                operations.Add(CreateReadUsedAddresses(channel));
            if (emergencyStatus)
                operations.Add(CreateRequestLampFailures(channel));
            if (lightLevel)
                operations.Add(CreateRequestSlaveFailures(channel));
            if (tXLevel)
                operations.Add(CreateRequestSlaveCompare(channel));
            if (colorTemperature && NumberOfGroupsPerOutput > 0)
                operations.Add(CreateRequestSlaveConflicts(channel));
            if (colorCoordinates)
                operations.Add(CreateRequestChannelStatus(channel));
            if (colorRgbwaf && Capabilities.EmergencyLightsCapable)
                operations.Add(CreateRequestEmergencyCapable(channel));
            // One membership read per group, from 0 to NumberOfGroupsPerOutput - 1. The handler
            // passed is the same as the default one.
            if (statusOfStaircaseFunction)
                operations.AddRange(Enumerable.Range(0, NumberOfGroupsPerOutput)
                    .Select(g => CreateReadGroupMembershipOperation(channel, (byte)g, data => UpdateGroupMembership(channel, (byte)g, data))));
            if (rGBWAFControl)
                operations.Add(CreateReadSlaveOnOff(channel));
            // The device info status read has no channel, so calling this for several outputs with
            // the flag set adds one such read per call.
            if (emergencyProgress)
                operations.Add(CreateReadDeviceInfoStatusOperation());
            return operations;
        }

        private IOperation CreateReadDeviceInfoStatusOperation()
        {
            // The answer replaces DeviceInfoStatus through OnDeviceInfoStatusRead.
            return Builder.WriteProperty(CommunicationProperty, CommunicationObject, RequestCreator.CreateReadDeviceInfoStatusRequest(), PropertyDataType.UnsignedChar, 1)
                .ReadProperty(CommunicationProperty, CommunicationObject, DaliResponseLength, PropertyDataType.UnsignedChar, OnDeviceInfoStatusRead, 1)
                .BuildOperation(Command.RequestDeviceInfoStatus.CreatePropertyName(), GetDataVerificator(Command.RequestDeviceInfoStatus));
        }

        #endregion

        #region Command operations

        protected IOperation CreateExecuteOperation(byte[] frame, string name)
        {
            // Only the frame is written. No answer is read and no verificator is given.
            return Builder.WriteProperty(CommunicationProperty, CommunicationObject, frame, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(name);
        }

        /// <summary>
        /// Writes the frame and then polls the command property until the gateway is done.
        /// </summary>
        protected IOperation CreateExecuteAndWaitOperation(byte[] frame, string name)
        {
            // After the write, the same property is read as 10-byte answers until
            // CheckIfNotWorkInProgress accepts one. The last two arguments are the polling limits
            // handed to the builder.
            return Builder.WriteProperty(CommunicationProperty, CommunicationObject, frame, PropertyDataType.UnsignedChar, 1)
                .Pooling(CommunicationProperty, CommunicationObject, DaliResponseLength, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress(), 10, 500)
                .BuildOperation(name);
        }

        public virtual IOperation CreateSetLevelOrSwitch(GroupOrDevice groupOrDevice, byte index, byte channel, byte level, SetLevelOrSwitchMode setLevelOrSwitchMode = SetLevelOrSwitchMode.SetLevel)
        {
            // Virtual, and CreateSetGroupLevelOperation goes through it, so overriding this also
            // changes how group levels are sent.
            return _propertiesGenerator.CreateSetLevelOrSwitch(groupOrDevice, index, channel, level, setLevelOrSwitchMode);
        }

        public virtual IOperation CreateSetGroupLevelOperation(byte channel, byte group, byte level)
        {
            return CreateSetLevelOrSwitch(GroupOrDevice.Group, group, channel, level);
        }

        public virtual IOperation CreateSelectGroupOperation(byte channel, byte group)
        {
            // One frame carries two commands. The channel-wide unselected level comes first and
            // the group's selected level second, so the chosen group is set apart from the rest of
            // the output.
            return CreateExecuteOperation(
                RequestCreator.CreateExecuteDouble(Command.SetChannelValue, new byte[] { channel, 0, BrightnessUnselected },
                    Command.SetGroupValueCommand, new byte[] { channel, group, BrightnessSelected, 0 }),
                $"Ch{channel}SelectGroup{group}");
        }

        public virtual IOperation CreateSelectAddressOperation(byte channel, byte device)
        {
            // Same pattern as group selection, but the second command addresses one device and
            // carries one byte fewer.
            return CreateExecuteOperation(
                RequestCreator.CreateExecuteDouble(Command.SetChannelValue, new byte[] { channel, 0, BrightnessUnselected },
                    Command.SetDeviceValueCommand, new byte[] { channel, device, BrightnessSelected }),
                $"Ch{channel}SelectAddress{device}");
        }

        public virtual IOperation CreateSwitchAddressOperation(byte channel, byte source, byte target)
        {
            return _propertiesGenerator.CreateSwitchAddressOperation(channel, source, target);
        }

        public virtual IOperation CreateAddToGroupOperation(byte channel, byte device, byte group)
        {
            return _propertiesGenerator.CreateAddGroupOperation(channel, device, group);
        }

        public virtual IOperation CreateRemoveFromGroupOperation(byte channel, byte device, byte group)
        {
            return _propertiesGenerator.CreateRemoveFromGroupOperation(channel, device, group);
        }

        public virtual IOperation CreateResetBallastOperation(byte channel, byte device)
        {
            return _propertiesGenerator.CreateResetBallastCommand(channel, device);
        }

        public virtual IOperation CreateStartDaliAddressing(byte channel)
        {
            // Addressing uses the polling variant, so the operation ends only once the gateway no
            // longer answers work in progress.
            return CreateExecuteAndWaitOperation(RequestCreator.CreateStartNewAddressingRequest(channel), Command.StartNewAddressing.CreatePropertyName(channel));
        }

        public virtual IOperation CreateToggleAdditionalOperation(byte channel, byte itemIndex, GroupOrDevice groupOrDevice, bool onOrOff)
        {
            return CreateExecuteOperation(RequestCreator.CreateToggleAdditionalFunctionRequest(channel, itemIndex, onOrOff, groupOrDevice),
                Command.FunctionControl.CreatePropertyName(channel, itemIndex, groupOrDevice));
        }

        public virtual IOperation CreateToggleStaircaseOperation(byte channel, byte groupIndex, bool onOrOff)
        {
            return CreateExecuteOperation(RequestCreator.CreateToggleStaircaseFunctionRequest(channel, groupIndex, onOrOff),
                Command.StairControl.CreatePropertyName(channel, groupIndex, GroupOrDevice.Group));
        }

        #endregion

        #region Reading (IDaliDevice)

        public virtual string GetName(byte output, byte index, GroupOrDevice groupOrDevice, bool waitForOperationToEnd = false, bool scheduleNameReadIfNotReadYet = false)
        {
            var daliOutput = OutputsInternal[output];
            // ElementAt throws ArgumentOutOfRangeException for an index past the end of the groups
            // or ballasts.
            ConfigurationBase configuration = groupOrDevice == GroupOrDevice.Group
                ? (ConfigurationBase)daliOutput.DaliGroups.ElementAt(index).GroupConfiguration
                : daliOutput.SlavesConfigurations.ElementAt(index);

            // No read is scheduled when a name is already known, a read is pending, or the caller
            // did not ask for one. For example, a first call with scheduling on and no name
            // schedules a read and returns an empty string. A second call before the answer
            // returns an empty string without scheduling again.
            if (!string.IsNullOrEmpty(configuration.Name) || configuration.NameReadIsScheduled || !scheduleNameReadIfNotReadYet)
            {
                return configuration.Name ?? string.Empty;
            }

            // The flag is set before scheduling, so overlapping calls cannot queue the same name
            // read twice. OnNameRead clears it only when a non-null name arrives for this item.
            configuration.NameReadIsScheduled = true;
            var operation = CreateReadItemNameOperation(groupOrDevice, index, output);
            if (waitForOperationToEnd)
            {
                // Blocking until the read is done lets the returned name already hold the answer,
                // since the read's handler stores it in this configuration.
                CommunicationController.ScheduleAndWaitUntilAllExecuted(operation, Priority.Monitoring);
            }
            else
            {
                CommunicationController.Schedule(operation, Priority.Monitoring);
            }

            return configuration.Name ?? string.Empty;
        }

        public virtual string GetOutputName(byte outputIndex)
        {
            // The output's name is taken from group 0's configuration. No read is scheduled, and
            // unlike GetName there is no fallback for a null name.
            return GetGroup(0, outputIndex).GroupConfiguration.Name;
        }

        public DaliGroup GetGroup(byte output, byte groupIndex)
        {
            return OutputsInternal[output].DaliGroups.ElementAt(groupIndex);
        }

        public IEnumerable<int> GetEnabledSlaves(byte channel)
        {
            // Before the first used-addresses answer is stored, this returns an empty sequence
            // instead of null.
            return OutputsInternal[channel].UsedAddresses?.UsedDevicesIds ?? Enumerable.Empty<int>();
        }

        public IEnumerable<int> GetSlaveFailures(byte channel)
        {
            return OutputsInternal[channel].SlaveFailures?.UsedDevicesIds ?? Enumerable.Empty<int>();
        }

        public bool CheckIfDeviceIsAssignedToSomeGroup(byte channel, byte device, out DaliGroup daliGroup)
        {
            return OutputsInternal[channel].CheckIfDeviceIsAssignedToSomeGroup(device, out daliGroup);
        }

        public bool CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime(byte channel, byte device)
        {
            return OutputsInternal[channel].CheckIfDeviceIsEmergencyDeviceDetectedInRuntime(device);
        }

        public bool HasConfigurationRead(byte channel, byte device)
        {
            return OutputsInternal[channel].SlavesConfigurations.ElementAt(device).ConfigurationRead;
        }

        public void ReadMissingSlaveConfiguration(byte channel, byte device)
        {
            if (HasConfigurationRead(channel, device))
            {
                return;
            }

            // Rounds down to the start of the device's package of seven. For example, device 10
            // gives 10 / 7 * 7 = 7, so ballasts 7 to 13 are read.
            var offset = (byte)(device / ItemsInOnePackage * ItemsInOnePackage);
            CommunicationController.ScheduleOperationForSingleExecution(CreateReadSlaveConfigProperty(offset, channel), Priority.High);
        }

        public virtual void ReadSlaveDeviceType(byte channel, byte device)
        {
            var operation = Builder.WriteProperty(CommunicationProperty, CommunicationObject, RequestCreator.CreateReadSlaveTypeRequest(channel, device), PropertyDataType.UnsignedChar, 1)
                .ReadProperty(CommunicationProperty, CommunicationObject, DaliResponseLength, PropertyDataType.UnsignedChar, OnSlaveTypeRead, 1)
                .BuildOperation(Command.INSTANCE_INFO.CreatePropertyName(channel, device), GetDataVerificator(Command.INSTANCE_INFO));
            CommunicationController.ScheduleOperationForSingleExecution(operation, Priority.Medium);
        }

        public virtual IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var requests = new List<IOperationRequest>();
            for (byte output = 0; output < NumberOfDaliOutputs; output++)
            {
                // For each output, its group configuration reads are queued first. Then come used
                // addresses, lamp failures, ballast failures and group memberships, the four flags
                // set below.
                requests.AddRange(CreateGroupsConfigurationOperations(output).Select(op => new OperationRequest(op)));
                requests.AddRange(CreateOperations(output, true, true, true, false, false, false, false, true, false, false).Select(op => new OperationRequest(op)));
            }

            return requests;
        }

        public virtual void Clear()
        {
            // Only the communication controller is cleared; the outputs keep the state they have
            // stored.
            CommunicationController.Clear(false);
        }

        public void RefreshAll(byte channel)
        {
            // Every read except the device info status is scheduled at High priority. Unlike the
            // Schedule* methods below, no ExecutionMode.Cyclic is passed.
            CommunicationController.Schedule(CreateOperations(channel, true, true, true, true, true, true, true, true, true, false), Priority.High);
        }

        public void RefreshAfterResetingBallast(byte channel)
        {
            // After a reset, the used addresses and ballast failures are refreshed, plus the
            // conflicts when the output has groups.
            CommunicationController.Schedule(CreateOperations(channel, true, false, true, false, true, false, false, false, false, false), Priority.High);
        }

        public virtual void ScheduleCyclicRefreshOfGeneralData()
        {
            // Each cyclic scheduler first removes operations at Monitoring priority or below.
            // Switching views therefore replaces the previous cyclic set instead of adding to it.
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            for (byte output = 0; output < NumberOfDaliOutputs; output++)
            {
                // Every output is polled for used addresses, lamp failures, ballast failures,
                // compare, conflicts and channel status.
                CommunicationController.Schedule(CreateOperations(output, true, true, true, true, true, true, false, false, false, false),
                    Priority.Monitoring, ExecutionMode.Cyclic);
            }
        }

        public virtual void ScheduleCyclicRefreshOfDaliOutputData(byte channel, IEnumerable<IOperation> operationsToBeScheduledAsFirst = null)
        {
            RecentlySelectedOutput = channel;
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            if (operationsToBeScheduledAsFirst != null)
            {
                // The caller's operations are scheduled before the standard set for the same
                // output.
                CommunicationController.Schedule(operationsToBeScheduledAsFirst, Priority.Monitoring, ExecutionMode.Cyclic);
            }

            CommunicationController.Schedule(CreateOperations(channel, true, true, true, true, true, true, true, true, true, false),
                Priority.Monitoring, ExecutionMode.Cyclic);
        }

        public virtual void ScheduleCyclicRefreshOfOverviewData(byte outputIndex)
        {
            RecentlySelectedOutput = outputIndex;
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            CommunicationController.Schedule(CreateReadUsedAddresses(outputIndex), Priority.Monitoring, ExecutionMode.Cyclic);
            // Ballasts are polled in packages of seven. With 64 ballasts the offsets are 0, 7, …,
            // 63, so ten packages, each with a level read and a status read.
            for (byte offset = 0; offset < NumberOfBallastsPerOutput; offset += ItemsInOnePackage)
            {
                CommunicationController.Schedule(CreateReadLevelOperation(offset, outputIndex, GroupOrDevice.Device), Priority.Monitoring, ExecutionMode.Cyclic);
                // Statuses go through the virtual ParseStatuses, so a subclass's answer layout is
                // used, and are raised as DeviceStatusRead.
                CommunicationController.Schedule(CreateReadStatus(outputIndex, offset, GroupOrDevice.Device, data => OnDeviceStatusRead(ParseStatuses(data.ToArray()))),
                    Priority.Monitoring, ExecutionMode.Cyclic);
            }

            // Groups use the same packages. With 16 groups the offsets are 0, 7 and 14.
            for (byte offset = 0; offset < NumberOfGroupsPerOutput; offset += ItemsInOnePackage)
            {
                CommunicationController.Schedule(CreateReadLevelOperation(offset, outputIndex, GroupOrDevice.Group), Priority.Monitoring, ExecutionMode.Cyclic);
                CommunicationController.Schedule(CreateReadGroupStatusOperation(offset, outputIndex), Priority.Monitoring, ExecutionMode.Cyclic);
            }
        }

        public virtual void ScheduleCyclicRefreshDetailedDeviceData(byte outputIndex, byte deviceIndex)
        {
            RecentlySelectedOutput = outputIndex;
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            // Only the package holding the device is polled. For example, device 20 gives offset
            // 14, so ballasts 14 to 20.
            var offset = (byte)(deviceIndex / ItemsInOnePackage * ItemsInOnePackage);
            CommunicationController.Schedule(CreateReadLevelOperation(offset, outputIndex, GroupOrDevice.Device), Priority.Monitoring, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateReadStatus(outputIndex, offset, GroupOrDevice.Device, data => OnDeviceStatusRead(ParseStatuses(data.ToArray()))),
                Priority.Monitoring, ExecutionMode.Cyclic);
        }

        public virtual void ScheduleCyclicRefreshDetailedGroupData(byte outputIndex, byte groupIndex)
        {
            RecentlySelectedOutput = outputIndex;
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            // For example, group 9 gives offset 7, the package with groups 7 to 13.
            var offset = (byte)(groupIndex / ItemsInOnePackage * ItemsInOnePackage);
            CommunicationController.Schedule(CreateReadLevelOperation(offset, outputIndex, GroupOrDevice.Group), Priority.Monitoring, ExecutionMode.Cyclic);
            CommunicationController.Schedule(CreateReadGroupStatusOperation(offset, outputIndex), Priority.Monitoring, ExecutionMode.Cyclic);
        }

        public virtual void ScheduleCyclicRefreshOfEmergencyDevices(byte channel)
        {
            RecentlySelectedOutput = channel;
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            CommunicationController.Schedule(CreateRequestEmergencyCapable(channel), Priority.Monitoring, ExecutionMode.Cyclic);

            // An emergency answer holds four converters from its offset.
            var emergencyDevices = OutputsInternal[channel].GetEmergencyDevicesDiscoveredInRuntime().Select(sc => sc.Index).ToList();
            // For example, devices 1, 3 and 6 give offsets 0, 0 and 4, so two distinct packages,
            // each read three ways.
            foreach (var offset in emergencyDevices.Select(d => (byte)(d / 4 * 4)).Distinct())
            {
                CommunicationController.Schedule(CreateReadEmergencyLevelOperation(offset, channel), Priority.Monitoring, ExecutionMode.Cyclic);
                CommunicationController.Schedule(CreateReadEmergencyTestStatus(offset, channel), Priority.Monitoring, ExecutionMode.Cyclic);
                CommunicationController.Schedule(CreateReadEmergencyCapabilities(offset, channel), Priority.Monitoring, ExecutionMode.Cyclic);
            }

            // Test results are read per device, not per package.
            foreach (var device in emergencyDevices)
            {
                CommunicationController.Schedule(CreateReadEmergencyTestResult(device, channel), Priority.Monitoring, ExecutionMode.Cyclic);
            }
        }

        public virtual void ScheduleAllOutputsStatusRefresh()
        {
            // Unlike the other schedulers, this one removes nothing, so its channel status reads
            // are added to whatever monitoring is already queued.
            for (byte output = 0; output < NumberOfDaliOutputs; output++)
            {
                CommunicationController.Schedule(CreateRequestChannelStatus(output), Priority.Monitoring, ExecutionMode.Cyclic);
            }
        }

        public virtual void ScheduleAllDataReadOperationsNeededForReportGeneration()
        {
            for (byte output = 0; output < NumberOfDaliOutputs; output++)
            {
                // Runs per output and blocks at High priority. It reads used addresses, ballast
                // failures, the emergency-capable list (when the device supports it), the group
                // memberships and then the group configuration.
                CommunicationController.ScheduleAndWaitUntilAllExecuted(
                    CreateOperations(output, true, false, true, false, false, false, true, true, false, false).Concat(CreateGroupsConfigurationOperations(output)),
                    Priority.High);
            }
        }

        /// <summary>
        /// Empty here; help is shown only by an override.
        /// </summary>
        public virtual void DisplayHelp(HelpPage helpPage, IHelpDisplayer helpDisplayer)
        {
        }

        #endregion

        #region Commands (IDaliDevice)

        public virtual void SetDimmingMode(byte fadeTime, byte flashingPeriod, DimmingMode dimmingMode)
        {
            // Uses the device's current brightness values and EmergencyConverters.Bits0.
            ApplySetDimmingModeRequest(BrightnessSelected, BrightnessUnselected, fadeTime, flashingPeriod, dimmingMode, EmergencyConverters.Bits0);
        }

        public void ApplySetDimmingModeRequest(byte brightnessSelected, byte brightnessUnselected, byte fadeTime, byte flashingPeriod, DimmingMode dimmingMode,
            EmergencyConverters emergencyConverters, bool waitForAcknowledge = false)
        {
            // The stored values keep the caller's fade time even in Direct mode, while the frame
            // is built with 0. For example, fade time 5 in Direct mode stores 5 but encodes 0.
            FadeTime = fadeTime;
            FlashingPeriod = flashingPeriod;
            if (dimmingMode == DimmingMode.Direct)
            {
                fadeTime = 0;
            }

            var dimmingModeCode = DaliConverters.GetDimmingMode(fadeTime, dimmingMode, flashingPeriod);
            var operation = CreateExecuteOperation(
                RequestCreator.CreateSetDimmingModeRequest(brightnessSelected, brightnessUnselected, dimmingModeCode, (byte)emergencyConverters),
                $"SetDimmingModeTo{dimmingModeCode}");
            // When waiting, the call blocks at High priority and throws InvalidOperationException,
            // naming the operation and its result, for any result other than Success. Otherwise
            // the operation is handed on and the method returns without a result.
            if (waitForAcknowledge)
            {
                var result = CommunicationController.ScheduleAndWaitUntilAllExecuted(operation, Priority.High);
                if (result != ExecutionResult.Success)
                    throw new InvalidOperationException($"{operation.Name}: {result}");
            }
            else
            {
                CommunicationController.ScheduleOperationForImmediateExecution(operation);
            }
        }

        public virtual void SetCentralValue(byte value)
        {
            // Channel and item are both 0, so the central value does not depend on any output.
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateExecute(Command.SetCentralValue, 0, 0, value), $"SetCentralValueTo{value}"));
        }

        public void SetBrightness(byte channel, byte index, GroupOrDevice groupOrDevice, byte level, SetLevelOrSwitchMode setLevelOrSwitchMode)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateSetLevelOrSwitch(groupOrDevice, index, channel, level, setLevelOrSwitchMode));
        }

        public void SetGroupLevel(byte channel, byte group, byte level)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateSetGroupLevelOperation(channel, group, level));
        }

        public void SwitchOnOffBallasts(byte channel, byte[] mask)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateSwitchBallastsRequest(channel, mask), Command.SwitchBallasts.CreatePropertyName(channel)));
        }

        public void SendBroadcastTelegram(byte channel, byte level)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateExecute(Command.SetChannelValue, channel, 0, level), Command.SetChannelValue.CreatePropertyName(channel)));
        }

        public virtual void SelectAddress(byte channel, byte device)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateSelectAddressOperation(channel, device));
        }

        public void SelectGroup(byte channel, byte group)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateSelectGroupOperation(channel, group));
        }

        public void DeselectChannel(byte channel)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateExecute(Command.SetChannelValue, channel, 0, BrightnessUnselected), $"Ch{channel}DeselectChannel"));
        }

        public async Task SwitchAddress(byte channel, byte source, byte target)
        {
            // Swapping an address with itself sends nothing and raises no event.
            if (source == target)
            {
                return;
            }

            // The blocking wait runs on a thread-pool thread, so an awaiting caller's thread stays
            // free. The model update and the event follow once the wait returns; its result is not
            // inspected.
            await Task.Run(() => CommunicationController.ScheduleAndWaitUntilAllExecuted(CreateSwitchAddressOperation(channel, source, target), Priority.High));
            // The target's stored configuration is replaced by one built from channel and target
            // alone.
            OutputsInternal[channel].UpdateSlaveConfiguration(new SlaveConfiguration(channel, target));
            BallastSwappedEvent?.Invoke(this, new BallastSwappedEventArgs(channel, source, target));
        }

        public void AddToGroup(byte channel, byte device, byte group)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateAddToGroupOperation(channel, device, group));
            // GroupExists is read before the model changes, so adding to an empty group reports
            // NewGroupAdded. The model is updated at once, without waiting for the gateway.
            bool groupWasActive = OutputsInternal[channel].GroupExists(group);
            OutputsInternal[channel].AddToGroup(group, device);
            GroupChangedEvent?.Invoke(this, new GroupAction(channel, device, group, groupWasActive ? GroupActionType.DeviceAddedToGroup : GroupActionType.NewGroupAdded));
        }

        public void RemoveFromGroup(byte channel, byte device, byte group)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateRemoveFromGroupOperation(channel, device, group));
            OutputsInternal[channel].RemoveFromGroup(group, device);
            // Checked after the model change, so removing the last member reports GroupRemoved.
            bool groupIsActive = OutputsInternal[channel].GroupExists(group);
            GroupChangedEvent?.Invoke(this, new GroupAction(channel, device, group, groupIsActive ? GroupActionType.DeviceRemovedFromGroup : GroupActionType.GroupRemoved));
        }

        public void ResetBallast(byte channel, byte device)
        {
            // Blocks the caller until the reset operation has run.
            CommunicationController.ScheduleAndWaitUntilAllExecuted(CreateResetBallastOperation(channel, device), Priority.High);
        }

        public virtual void ResetAllBallasts(byte channel, bool waitForReset = false)
        {
            // Uses the polling variant, so the operation lasts until the gateway has finished the
            // reset.
            var operation = CreateExecuteAndWaitOperation(RequestCreator.CreateResetAllBallastsRequest(channel), Command.ResetAllBallasts.CreatePropertyName(channel));
            if (waitForReset)
            {
                CommunicationController.ScheduleAndWaitUntilAllExecuted(operation, Priority.Medium);
            }
            else
            {
                CommunicationController.ScheduleOperationForImmediateExecution(operation);
            }
        }

        public void StartNewAddressing(byte channel)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateStartDaliAddressing(channel));
        }

        public virtual void SearchSlaves(byte channel, bool setOrClearMonitoringFlag, bool waitUntilCompleted = false)
        {
            var operation = CreateExecuteOperation(RequestCreator.CreateSearchSlavesRequest(channel, setOrClearMonitoringFlag), Command.SearchSlaves.CreatePropertyName(channel));
            if (waitUntilCompleted)
            {
                CommunicationController.ScheduleAndWaitUntilAllExecuted(operation, Priority.Low);
            }
            else
            {
                CommunicationController.ScheduleOperationForImmediateExecution(operation);
            }

            // The event follows the scheduling, or the completion when waiting, whatever the
            // gateway answered.
            MonitoringFlagSetForChannel?.Invoke(this, new MonitoringFlagSetForChannel(channel, setOrClearMonitoringFlag));
        }

        public void ResolveConflicts(byte channel, SolutionMode solutionMode)
        {
            // Blocks until the conflict solution has run, then reports the channel.
            CommunicationController.ScheduleAndWaitUntilAllExecuted(_propertiesGenerator.CreateSolveConflicts(channel, solutionMode), Priority.High);
            GroupConflictsResolved?.Invoke(this, channel);
        }

        public void ToggleAdditionalFunction(byte channel, byte itemIndex, GroupOrDevice groupOrDevice, bool onOrOff)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateToggleAdditionalOperation(channel, itemIndex, groupOrDevice, onOrOff));
        }

        public void ToggleStaircaseFunction(byte channel, byte groupIndex, bool onOrOff)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateToggleStaircaseOperation(channel, groupIndex, onOrOff));
        }

        public virtual void ToggleDaliPage(byte channel, bool activate)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateSetBallastSelectionMode(channel, activate), Command.DaliBallastSelectionMode.CreatePropertyName(channel)));
        }

        public virtual void ToggleConfigurationMode(byte channel, bool activate)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateToggleConfigurationModeRequest(channel, activate), Command.ToggleConfigMode.CreatePropertyName(channel)));
        }

        public void ToggleMonitoringForSingleBallast(byte channel, byte device, bool monitor)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateMonitorBallastRequest(channel, device, monitor), Command.MonitorBallast.CreatePropertyName(channel, device)));
        }

        public void TriggerEmergencyTest(byte channel, byte device, EmergencyTestType emergencyTestType)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateTriggerEmergencyTestRequest(channel, device, emergencyTestType),
                    Command.TriggerEmergencyTest.CreatePropertyName(channel, device)));
        }

        public void SetEmergencyLevel(byte channel, byte device, byte level)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateSetEmergencyLevelRequest(channel, device, level), Command.SetEmergencyLevel.CreatePropertyName(channel, device)));
        }

        public virtual void SetOperatigHours(byte channel, byte index, GroupOrDevice groupOrDevice, ushort numberOfHours)
        {
            // The name uses channel and index only, so a group and a device with the same index
            // get the same operation name.
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateSetOperatingHoursRequest(channel, index, groupOrDevice, numberOfHours),
                    Command.SetOperatingHours.CreatePropertyName(channel, index)));
        }

        public virtual void AcknowledgeFault(byte channel)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateFaultAcknowledgeRequest(channel), Command.FaultAcknowledge.CreatePropertyName(channel)));
        }

        public void SavePersistentVariables(byte channel)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateSavePersistentVariablesRequest(channel), Command.SavePersistentVariables.CreatePropertyName(channel)));
        }

        public void BroadcastConverterIdentification(byte channel, byte address, ResetMode resetMode)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(
                CreateExecuteOperation(RequestCreator.CreateBroadcastConverterIdentificationRequest(channel, address, resetMode),
                    Command.BroadcastConverterIdentification.CreatePropertyName(channel)));
        }

        #endregion

        #region Answers

        public virtual LevelsEventsArgs ParseLevels(byte[] rawData)
        {
            // By default, answers are parsed in the new generation's layout.
            return LevelsEventsArgs.CreateForNewDaliDevices(rawData);
        }

        public virtual StatusesEventArgs ParseStatuses(byte[] rawData)
        {
            return StatusesEventArgs.CreateForNewDaliDevice(rawData);
        }

        protected void OnUsedAddressesRead(byte channel, IEnumerable<byte> data)
        {
            var communicationEvent = new CommunicationEvent(channel, data);
            // Stored before the event, so handlers that call GetEnabledSlaves already see the new
            // answer.
            OutputsInternal[channel].UsedAddresses = communicationEvent;
            UsedAddressesRead?.Invoke(this, communicationEvent);
        }

        protected void OnLampFailuresRead(byte channel, IEnumerable<byte> data)
        {
            var communicationEvent = new CommunicationEvent(channel, data);
            // Lamp failures are stored the same way, but nothing here reads them back.
            OutputsInternal[channel].LampFailures = communicationEvent;
            LampFailuresRead?.Invoke(this, communicationEvent);
        }

        protected void OnSlaveFailuresRead(byte channel, IEnumerable<byte> data)
        {
            var communicationEvent = new CommunicationEvent(channel, data);
            // Stored first so GetSlaveFailures returns this answer inside SlaveFailuresRead
            // handlers.
            OutputsInternal[channel].SlaveFailures = communicationEvent;
            SlaveFailuresRead?.Invoke(this, communicationEvent);
        }

        protected void OnSlaveCompareRead(byte channel, IEnumerable<byte> data)
        {
            // Compare, on/off, conflict and framing answers are passed on without being stored.
            SlaveCompareRead?.Invoke(this, new CommunicationEvent(channel, data));
        }

        protected void OnSlavesOnOffRead(byte channel, IEnumerable<byte> data)
        {
            SlavesOnOffRead?.Invoke(this, new CommunicationEvent(channel, data));
        }

        protected void OnSlaveConflictsRead(byte channel, IEnumerable<byte> data)
        {
            SlaveConflictsRead?.Invoke(this, new CommunicationEvent(channel, data));
        }

        protected void OnFramingErrorsRead(byte channel, IEnumerable<byte> data)
        {
            FramingErrorsRead?.Invoke(this, new CommunicationEvent(channel, data));
        }

        protected void OnChannelStatusRead(byte channel, IEnumerable<byte> data)
        {
            var bytes = data?.ToArray();
            // Answers shorter than 4 bytes are dropped. Byte 3 is always reported and byte 4 when
            // present, otherwise 0.
            if (bytes == null || bytes.Length < 4)
            {
                return;
            }

            ChannelStatusRead?.Invoke(this, new ChannelStatus(channel, bytes[3], bytes.Length > 4 ? bytes[4] : (byte)0));
        }

        protected void OnEmergencyCapableRead(byte channel, IEnumerable<byte> data)
        {
            var communicationEvent = new CommunicationEvent(channel, data);
            var devices = communicationEvent.UsedDevices;
            // Bounded by both the ballast count and the answer's device list. For example, with 64
            // ballasts and 40 entries, only devices 0 to 39 are updated.
            for (byte device = 0; device < NumberOfBallastsPerOutput && device < devices.Count; device++)
            {
                OutputsInternal[channel].UpdateIsEmergencyDeviceFlag(device, devices[device]);
            }

            EmergencyCapableRead?.Invoke(this, communicationEvent);
        }

        protected void OnColorControlCapableRead(byte channel, IEnumerable<byte> data)
        {
            ColorControlCapableRead?.Invoke(this, new CommunicationEvent(channel, data));
        }

        protected void OnColorConfiguredBallastsRead(Response response)
        {
            ColorConfiguredBallastsRead?.Invoke(this, response);
        }

        protected virtual void OnDeviceInfoStatusRead(IEnumerable<byte> data)
        {
            if (data != null)
            {
                // A null answer keeps the previous status.
                DeviceInfoStatus = new DeviceInfoStatus(data.ToArray());
            }
        }

        protected void OnItemLevelRead(byte channel, IEnumerable<byte> data)
        {
            if (data == null)
            {
                return;
            }

            LevelsRead?.Invoke(this, ParseLevels(data.ToArray()));
        }

        protected void OnDeviceStatusRead(StatusesEventArgs statusesEventArgs)
        {
            if (statusesEventArgs == null)
            {
                return;
            }

            DeviceStatusRead?.Invoke(this, statusesEventArgs);
        }

        protected void OnGroupStatusRead(byte channel, IEnumerable<byte> data)
        {
            if (data == null)
            {
                return;
            }

            GroupStatusRead?.Invoke(this, ParseStatuses(data.ToArray()));
        }

        protected void OnEmergencyLevelsRead(IEnumerable<byte> data)
        {
            if (data != null)
            {
                EmergenycLevelsRead?.Invoke(this, new EmergencyLevelEventArgs(data.ToArray()));
            }
        }

        protected void OnEmergencyTestStatusRead(IEnumerable<byte> data)
        {
            if (data != null)
            {
                EmergencyTestStatusRead?.Invoke(this, new EmergencyTestStatusEventArgs(data.ToArray()));
            }
        }

        protected void OnEmergencyTestResultRead(IEnumerable<byte> data)
        {
            if (data != null)
            {
                EmergencyTestResultRead?.Invoke(this, new EmergencyTestResultEventArgs(data.ToArray()));
            }
        }

        protected void OnEmergencyCapabilitiesRead(IEnumerable<byte> data)
        {
            if (data != null)
            {
                var eventArgs = new EmergencyCapabilitiesEventArgs(data.ToArray());
                // Capabilities are stored only for a channel that exists and device indexes below
                // the ballast count, but the event is raised for every non-null answer.
                if (eventArgs.Channel < OutputsInternal.Length)
                {
                    foreach (var capabilities in eventArgs.EmergencyCapabilities.Where(c => c.DeviceIndex < NumberOfBallastsPerOutput))
                    {
                        OutputsInternal[eventArgs.Channel].SlavesConfigurations.ElementAt(capabilities.DeviceIndex).EmergencyCapabilities = capabilities;
                    }
                }

                EmergencyCapabilitiesRead?.Invoke(this, eventArgs);
            }
        }

        protected void OnSlaveTypeRead(byte[] data)
        {
            // Repeats the length and header check of GetDataVerificator. An answer for a channel
            // or item out of range is dropped without an event.
            if (data == null || data.Length != DaliResponseLength || data[0] != (byte)Command.INSTANCE_INFO)
            {
                return;
            }

            var slaveType = new SlaveTypeConfiguration(data);
            if (slaveType.Channel >= NumberOfDaliOutputs || slaveType.ItemIndex >= NumberOfBallastsPerOutput)
            {
                return;
            }

            OutputsInternal[slaveType.Channel].SlavesConfigurations.ElementAt(slaveType.ItemIndex).SlaveTypeConfiguration = slaveType;
            SlaveTypeRead?.Invoke(this, slaveType);
        }

        /// <summary>
        /// Stores a name read from the gateway in its group's or ballast's configuration, where GetName and
        /// the reports take it from, and hands it on. Every gateway family's name answer ends here.
        /// </summary>
        protected void OnNameRead(NameReadEventArgs nameReadEventArgs)
        {
            // A null name or an unknown channel stores nothing, but NameRead is still raised.
            if (nameReadEventArgs.Name != null && nameReadEventArgs.Channel < OutputsInternal.Length)
            {
                var daliOutput = OutputsInternal[nameReadEventArgs.Channel];
                ConfigurationBase configuration = nameReadEventArgs.GroupOrDevice == GroupOrDevice.Group
                    ? (ConfigurationBase)daliOutput.DaliGroups.ElementAtOrDefault(nameReadEventArgs.Index)?.GroupConfiguration
                    : daliOutput.SlavesConfigurations.ElementAtOrDefault(nameReadEventArgs.Index);
                if (configuration != null)
                {
                    configuration.Name = nameReadEventArgs.Name;
                    configuration.NameReadIsScheduled = false;
                }
            }

            NameRead?.Invoke(this, nameReadEventArgs);
        }

        /// <summary>
        /// A name the gateway answered: [header, channel, item, name ...].
        /// </summary>
        protected internal virtual void OnNameRead(byte outputIndex, byte itemIndex, IEnumerable<byte> data)
        {
            if (data == null)
            {
                return;
            }

            var bytes = data.ToArray();
            // Answers shorter than header, channel and item are dropped. Where the name is stored
            // is decided by the answer's own bytes, not by the two index parameters.
            if (bytes.Length < 3)
            {
                return;
            }

            OnNameRead(new NameReadEventArgs(bytes));
        }

        /// <summary>
        /// A group membership answer holds the bit map of the ballasts in the group.
        /// </summary>
        protected void UpdateGroupMembership(byte output, byte groupNumber, IEnumerable<byte> rawData)
        {
            if (rawData == null)
            {
                return;
            }

            var bytes = rawData.ToArray();
            // Answers shorter than 10 bytes are ignored and leave the membership unchanged.
            if (bytes.Length < DaliResponseLength)
            {
                return;
            }

            bool wasActive = OutputsInternal[output].GroupExists(groupNumber);
            var group = OutputsInternal[output].UpdateGroupMembership(groupNumber, Response.GetUsedDeviceIds(bytes).UsedDeviceIds);
            // The event fires only when the group's active state flips: Activated for its first
            // member, Deactivated when it loses its last one. Device 255 is passed because no
            // single device is meant.
            if (wasActive != group.IsActive)
            {
                GroupChangedEvent?.Invoke(this, new GroupAction(output, 255, groupNumber, group.IsActive ? GroupActionType.Activated : GroupActionType.Deactivated));
            }
        }

        protected void SetUsedAddresses(byte output, IEnumerable<byte> rawData)
        {
            // These setters take the same path as the read callbacks: the answer is stored on the
            // output and the event is raised.
            OnUsedAddressesRead(output, rawData);
        }

        protected void SetSlaveFailures(byte output, IEnumerable<byte> rawData)
        {
            OnSlaveFailuresRead(output, rawData);
        }

        protected void SetLampFailures(byte output, IEnumerable<byte> rawData)
        {
            OnLampFailuresRead(output, rawData);
        }

        /// <summary>
        /// A configuration answer holds [header, channel, first item, one byte per item].
        /// </summary>
        private void UpdateSlavesConfiguration(byte output, IEnumerable<byte> rawData)
        {
            if (rawData == null)
            {
                return;
            }

            var bytes = rawData.ToArray();
            if (bytes.Length < 4)
            {
                return;
            }

            // Bit 7 of the item byte is masked off. For example, 0x87 gives offset 7, and byte 3
            // onward then maps to ballasts 7, 8 and so on.
            var offset = (byte)(bytes[2] & 0x7F);
            foreach (var configuration in bytes.Skip(3).Select((b, i) => new SlaveConfiguration(output, (byte)(offset + i), b)))
            {
                // Stops at the first index past the ballast count. With 64 ballasts and offset 63,
                // only ballast 63 is taken from the answer.
                if (configuration.Index >= NumberOfBallastsPerOutput)
                {
                    break;
                }

                OutputsInternal[output].UpdateSlaveConfiguration(configuration);
                SlaveConfigurationChanged?.Invoke(this, new BallastConfigurationChangedEventArgs(output, configuration.Index, configuration));
            }
        }

        private void UpdateGroupsConfiguration(byte output, IEnumerable<byte> rawData)
        {
            if (rawData == null)
            {
                return;
            }

            var bytes = rawData.ToArray();
            if (bytes.Length < 4)
            {
                return;
            }

            var offset = (byte)(bytes[2] & 0x7F);
            // Same mapping as for ballasts. With 16 groups and offset 14, groups 14 and 15 are
            // stored and 16 stops the loop.
            foreach (var configuration in bytes.Skip(3).Select((b, i) => new GroupConfiguration(output, (byte)(offset + i), b)))
            {
                if (configuration.Index >= NumberOfGroupsPerOutput)
                {
                    break;
                }

                // Unlike ballast configurations, group configurations are updated without raising
                // any event.
                OutputsInternal[output].UpdateGroupConfiguration(configuration);
            }
        }

        #endregion
    }
}
