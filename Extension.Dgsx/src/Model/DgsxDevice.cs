/*
 * Models a DALI gateway device whose outputs, groups and ballasts are read and controlled by
 * writing request frames to one interface object property and reading the replies back in
 * fixed-size pieces. After connecting, per-output reads of slave and group configuration, enabled
 * slaves, enabled groups and ETS emergency converters are queued, and their callbacks decode the
 * raw bytes into the configuration objects each output holds. Each cyclic refresh method (general,
 * output, overview, detailed device, detailed group) clears the name-read flags, drops queued work
 * of monitoring priority or lower, and schedules fresh monitoring reads, so only the latest view
 * keeps being polled. Names are fetched lazily through GetName, which marks an item as scheduled
 * so its name is not requested again until the flags are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Model.Configuration;
using Extension.DALI.Communication;
using Extension.DALI.Devices;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.Dgsx.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Falcon;
using Knx.Bus.Common;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgsx.Model
{
    /// <summary>
    /// Abstract gateway model; subclasses choose the number of DALI outputs, and the constructor
    /// switches on the capability flags the rest of the model consults.
    /// </summary>
    public abstract class DgsxDevice : DaliDevice, IDgsxDevice, IDaliDevice, IReportableDaliDevice
    {
        #region constants

        public const string UnsetName = "-";

        #endregion constants

        #region private variables

        /// <summary>
        /// Response contains 10 bytes.
        /// </summary>
        protected const int ResponseLength = 10;

        #endregion private variables

        /// <summary>
        /// Holds whatever UpdateApplicationVersion last stored; the class never sets it anywhere
        /// else.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Interface object index used by every request built in this class, together with the
        /// property id below.
        /// </summary>
        private const byte CommunicationObjectConst = 7;

        /// <summary>
        /// Property id through which request frames are written and replies are read back.
        /// </summary>
        private const byte CommunicationPropertyConst = 201;

        /// <summary>
        /// Raised from the detailed device and group refresh callbacks with the decoded timer
        /// reply.
        /// </summary>
        public event EventHandler<TimersEventArgs> TimersRead;

        protected DgsxDevice(byte numberOfOutputs, IHelpDisplayer helpDisplayer, lanleLor.Base.Interfaces.ICommunicationController communicationController, IEventAggregator eventAggregator)
            : base(helpDisplayer, communicationController, eventAggregator, numberOfOutputs, 64, 16, CommunicationObjectConst, CommunicationPropertyConst)
        {
            CommunicationObject = CommunicationObjectConst;
            CommunicationProperty = CommunicationPropertyConst;
            Capabilities.CanClearMonitoringFlag = true;
            Capabilities.HasForceLockFeature = true;
            Capabilities.HasResetBallastFeature = true;
            Capabilities.HasBallastMonitoring = true;
            Capabilities.HasBurnInFeature = true;
            Capabilities.HasAutomaticAddressingFeature = true;
            Capabilities.HasInformationAboutDaliFault = true;
            Capabilities.HasDaliGatewayVoltageSupplyStatus = true;
            Capabilities.HasInformationAboutMoreThan64Ballasts = true;
            Capabilities.HasManualOperationStatus = true;
            Capabilities.DisplayStatusOfAdditionalFunction = true;
            Capabilities.HasDimmingMode = true;

            Capabilities.CanToggleAdditionalFunction = true;
            Capabilities.CanToggleStaircaseFunction = true;
            Capabilities.CanProvideReports = true;
            Capabilities.EmergencyLightsCapable = true;
            Capabilities.HasRestStatusInEmergencyLight = true;
            Capabilities.HasInhibitStatusInEmergencyLight = true;
            // Copied from the controller's device access once, when the device is constructed.
            IndividualAddress = communicationController.Communication.DeviceAccess.IndividualAddress;
        }

        #region public methods

        /// <summary>
        /// Setter hook for the version string; it only stores the value.
        /// </summary>
        protected internal virtual void UpdateApplicationVersion(string applicationVersion)
        {
            ApplicationVersion = applicationVersion;
        }

        /// <summary>
        /// Reply-byte variant of the name handler: inputs that are null or shorter than
        /// ResponseLength (10 bytes) are dropped silently. The output is chosen by the channel
        /// parsed from the reply, not by outputIndex, and the index in the reply selects either a
        /// group configuration or a slave configuration.
        /// </summary>
        protected override void OnNameRead(byte outputIndex, byte itemIndex, IEnumerable<byte> data)
        {
            if (data == null)
                return;
            // Materialising once keeps Count and the later ToArray from enumerating the source
            // sequence twice.
            data = data.ToArray();
            if (data.Count() < ResponseLength)
                return;
            var nameReadEventArgs = new NameReadEventArgs(data.ToArray());
            var daliOutput = OutputsInternal[nameReadEventArgs.Channel];
            ConfigurationBase configBase = nameReadEventArgs.GroupOrDevice != GroupOrDevice.Device ? daliOutput.DaliGroups.ElementAt(nameReadEventArgs.Index).GroupConfiguration : (ConfigurationBase)daliOutput.SlavesConfigurations.ElementAt(nameReadEventArgs.Index);
            configBase.Name = nameReadEventArgs.Name;
            OnNameRead(nameReadEventArgs);
            // Cleared only after the event overload has run, so handlers still see the item as
            // scheduled; afterwards GetName may request the name again if it is still empty.
            configBase.NameReadIsScheduled = false;
        }

        /// <summary>
        /// The first three reply bytes are a header; each remaining byte becomes the configuration
        /// of slave slaveOffset plus its position. Example: offset 14 with a 10-byte reply gives 7
        /// configuration bytes for slaves 14 to 20.
        /// </summary>
        public void UpdateSlaveConfig(byte output, IEnumerable<byte> rawData, byte slaveOffset)
        {
            foreach (var slaveConfiguration in rawData.Skip(3).Select((confByte, d) =>new SlaveConfiguration(output, (byte)(d + slaveOffset), confByte)))
                OutputsInternal[output].UpdateSlaveConfiguration(slaveConfiguration);
        }

        /// <summary>
        /// Same decoding as UpdateSlaveConfig but for groups: with offset 7 and a 10-byte reply,
        /// the bytes after the header configure groups 7 to 13.
        /// </summary>
        public void UpdateGroupConfig(byte output, IEnumerable<byte> rawData, byte groupOffset)
        {
            foreach (var groupConfiguration in rawData.Skip(3).Select((confByte, d) => new GroupConfiguration(output, (byte)(d + groupOffset), confByte)))
                OutputsInternal[output].UpdateGroupConfiguration(groupConfiguration);
        }

        /// <summary>
        /// The reply is decoded into a list of device ids, and each listed device on this output is
        /// told that ETS configures it as an emergency device.
        /// </summary>
        public void SetDevicesConfiguredAsEmergencyInEts(byte output, IEnumerable<byte> rawData)
        {
            var response = Response.GetUsedDeviceIds(rawData.ToArray());
            var daliOutput = OutputsInternal[output];
            foreach (var d in response.UsedDeviceIds)
                daliOutput.NotifyDeviceThatItIsConfiguredInEtsToBeEmergencyDevice((byte)d);
        }

        /// <summary>
        /// Every slave on the output gets a mode: Operational if its index is listed, TestMode
        /// otherwise. Listed slaves are also enabled, but unlisted ones keep their current
        /// IsEnabled value.
        /// </summary>
        public void SetDevicesConfiguredAsSlaveControlled(byte output, IEnumerable<byte> rawData)
        {
            var slavesHashset =
                new HashSet<int>(Response.GetUsedDeviceIds(rawData.ToArray()).UsedDeviceIds);
            var slaves = OutputsInternal[output].SlavesConfigurations;
            foreach (var s in slaves)
            {
                s.SlaveModeConfiguration = slavesHashset.Contains((int)s.Index) ? SlaveMode.Operational : SlaveMode.TestMode;
                if (slavesHashset.Contains((int)s.Index))
                    s.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only enables the groups listed in the reply; groups that are missing from the list are
        /// not disabled here.
        /// </summary>
        public void SetGroupsEnabled(byte output, IEnumerable<byte> rawData)
        {
            var groupsHashset =
                new HashSet<int>(Response.GetUsedDeviceIds(rawData.ToArray()).UsedDeviceIds);
            var daliOutput = OutputsInternal[output];
            foreach (var s in daliOutput.DaliGroups)
            {
                if (groupsHashset.Contains((int)s.GroupConfiguration.Index))
                    s.GroupConfiguration.IsEnabled = true;
            }
        }

        /// <summary>
        /// Checks run in this order: disabled items give an empty string, a known name is returned
        /// at once, and an item already scheduled or a caller that did not ask for scheduling gets
        /// an empty string. Only otherwise is a name read queued. Example: for an enabled item with
        /// no name, the first call with scheduleNameReadIfNotReadYet queues a read, and a second
        /// call before the flags are cleared returns empty.
        /// </summary>
        public override string GetName(byte output, byte index, GroupOrDevice groupOrDevice, bool waitForOperationToEnd = false, bool scheduleNameReadIfNotReadYet = false)
        {
            var daliOutput = OutputsInternal[output];
            ConfigurationBase configBase = groupOrDevice != GroupOrDevice.Device ? daliOutput.DaliGroups.ElementAt(index).GroupConfiguration : (ConfigurationBase)daliOutput.SlavesConfigurations.ElementAt(index);
            if (!configBase.IsEnabled)
                return string.Empty;
            if (!string.IsNullOrEmpty(configBase.Name))
            {
                return configBase.Name;
            }
            if (configBase.NameReadIsScheduled || !scheduleNameReadIfNotReadYet)
            {
                return String.Empty;
            }
            if (string.IsNullOrEmpty(configBase.Name))
            {
                var operation = CreateReadItemNameOperation(groupOrDevice, index, output);
                // The flag is set before scheduling so that repeated refresh passes do not queue a
                // second read for the same item.
                configBase.NameReadIsScheduled = true;
                if (waitForOperationToEnd)
                {
                    // Blocks until the queue has run, so the name may already be filled in when it
                    // is returned below.
                    CommunicationController.ScheduleAndWaitUntilAllExecuted(operation, Priority.Monitoring);
                }
                else
                {
                    // Queued as a repetitive monitoring operation; the call returns at once and
                    // the name returned below may still be empty.
                    CommunicationController.Schedule(operation, Priority.Monitoring, ExecutionMode.Repetitive);
                }
            }
            return configBase.Name;
        }


        #region lanleLor.Base.Interfaces implementation

        /// <summary>
        /// Queues a level read and a status read for one ballast for immediate execution; the
        /// status reply is parsed as statuses of a new DALI device.
        /// </summary>
        public void ImmediatelyRefreshDeviceProperties(byte channel, byte dev)
        {

            CommunicationController.ScheduleOperationForImmediateExecution(CreateReadLevelOperation(dev, channel, GroupOrDevice.Device, data => OnItemLevelRead(channel, data)));
            CommunicationController.ScheduleOperationForImmediateExecution(CreateReadStatus(channel, dev, GroupOrDevice.Device, data => OnDeviceStatusRead(StatusesEventArgs.CreateForNewDaliDevice(data.ToArray()))));
        }

        /// <summary>
        /// Group counterpart of ImmediatelyRefreshDeviceProperties; the status reply is parsed with
        /// the same new-device factory.
        /// </summary>
        public void ImmediatelyRefreshGroupProperties(byte channel, byte group)
        {
            CommunicationController.ScheduleOperationForImmediateExecution(CreateReadLevelOperation(group, channel, GroupOrDevice.Group, data => OnItemLevelRead(channel, data)));
            CommunicationController.ScheduleOperationForImmediateExecution(CreateReadStatus(channel, group, GroupOrDevice.Group, data => OnDeviceStatusRead(StatusesEventArgs.CreateForNewDaliDevice(data.ToArray()))));
        }

        #endregion

        /// <summary>
        /// Writes a one-element request built by RequestCreator; the operation is named after
        /// channel, item and kind, and no reply verifier is attached.
        /// </summary>
        public override IOperation CreateToggleAdditionalOperation(byte channel, byte itemIndex, GroupOrDevice groupOrDevice, bool onOrOff)
        {
            return Builder.
                WriteProperty(CommunicationProperty, CommunicationObject, RequestCreator.CreateToggleAdditionalFunctionRequest(channel, itemIndex, onOrOff, groupOrDevice), PropertyDataType.UnsignedInt, 1)
                .BuildOperation(Command.SetItemAdditionalFunctions.CreatePropertyName(channel, itemIndex, groupOrDevice), null);
        }

        /// <summary>
        /// Group level setting goes through the shared level-or-switch builder, with the group
        /// index as the item.
        /// </summary>
        public override IOperation CreateSetGroupLevelOperation(byte channel, byte group, byte level)
        {
            return CreateSetLevelOrSwitch(GroupOrDevice.Group, group, channel, level);
        }

        /// <summary>
        /// Builds a one-element write of the burn-in request and queues it for immediate execution.
        /// </summary>
        public void ToggleBurnIn(byte channel, byte index, GroupOrDevice groupOrDevice, bool onOrOff)
        {
            var op = new OperationBasedBuilder().
                WriteProperty(CommunicationProperty, CommunicationObject, RequestCreator.CreateToggleBurnIn(channel, index, onOrOff, groupOrDevice),
                PropertyDataType.UnsignedInt, 1).BuildOperation(Command.BurnIn.CreatePropertyName(channel, index, groupOrDevice), null);
            CommunicationController.ScheduleOperationForImmediateExecution(op);
        }

        /// <summary>
        /// Sends the colour of a ballast or group: the execute frame of the colour status command with the
        /// item, the colour type and the colour values (R, G, B, W).
        /// </summary>
        public void SetColorValue(byte channel, byte index, GroupOrDevice groupOrDevice, ColorType colorType, byte[] colors)
        {
            // Payload is the channel, the item byte encoding index and kind, the colour type, then
            // the colour bytes in the order given, so the frame length follows colors.Length.
            var frame = RequestCreator.CreateExecute(Command.SetColorStatus,
                new byte[] { channel, DaliRequestCreator.ToItemByte(index, groupOrDevice), (byte)colorType }.Concat(colors).ToArray());
            // The operation name carries a "Write." prefix in front of the command's property
            // name.
            var op = new OperationBasedBuilder()
                .WriteProperty(CommunicationProperty, CommunicationObject, frame, PropertyDataType.UnsignedChar, 1)
                .BuildOperation($"Write.{Command.SetColorStatus.CreatePropertyName(channel, index, groupOrDevice)}", null);
            CommunicationController.ScheduleOperationForImmediateExecution(op);
        }

        /// <summary>
        /// Writes a four-byte request and then reads the reply in five pieces starting at elements
        /// 1, 11, 21, 31 and 41: four of 10 elements and a final one of 3, which makes 43 elements
        /// in total. The result goes to the event overload of OnNameRead.
        /// </summary>
        public override IOperation CreateReadItemNameOperation(GroupOrDevice groupOrSlave, byte index, byte channel)
        {
            byte itemByte = index;
            if (groupOrSlave == GroupOrDevice.Group)
            {
                // The high bit marks a group: group 5 is sent as 0x85, while device 5 stays 0x05.
                itemByte |= 0x80;
            }
            // Both branches use the ReadNameOfGroup command; only the kind passed to the name
            // builder differs.
            string propName = groupOrSlave == GroupOrDevice.Group ? Command.ReadNameOfGroup.CreatePropertyName(channel, index, GroupOrDevice.Group) : Command.ReadNameOfGroup.CreatePropertyName(channel, index, GroupOrDevice.Device);

            return new OperationBasedBuilder().
                WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { DaliRequestCreator.RequestCommand, channel, (byte)Command.ReadNameOfGroup, itemByte }, PropertyDataType.UnsignedInt, 1).
                ReadProperty(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.UnsignedInt, 1).
                ReadProperty(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.UnsignedInt, 11).
                ReadProperty(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.UnsignedInt, 21).
                ReadProperty(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.UnsignedInt, 31).
                ReadProperty(CommunicationProperty, CommunicationObject, 3, PropertyDataType.UnsignedInt, 41).
                BuildOperation(propName, GetDataVerificator(Command.ReadNameOfGroup), data => OnNameRead(new NameReadEventArgs(data)));
        }

        #region DeviceFunctionality
        /// <summary>
        /// Makes this output the selected one, then replaces the monitoring queue with any given
        /// first operations plus the output's standard read set. After that it asks GetName to
        /// schedule reads for groups whose names have not been read yet.
        /// </summary>
        public override void ScheduleCyclicRefreshOfDaliOutputData(byte channel, IEnumerable<IOperation> operationsToBeScheduledAsFirst = null)
        {
            RecentlySelectedOutput = channel;
            ClearFlagsNameReadIsScheduled();
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            if (operationsToBeScheduledAsFirst != null)
                CommunicationController.Schedule(operationsToBeScheduledAsFirst, Priority.Monitoring);
            CommunicationController.Schedule(CreateOperations(channel, true, true, true, true, true, true, true, true, true, Capabilities.HasInformationAboutMemory), Priority.Monitoring);
            foreach (var item in Outputs.ElementAt(channel).GetGroupsWithNotReadName())
                item.GroupConfiguration.Name = GetName(channel, item.GroupIndex, GroupOrDevice.Group, false, true);
        }


        /// <summary>
        /// Schedules data to be refreshed for specific device.
        /// </summary>
        public virtual void ScheduleCyclicRefreshDetailedDeviceData(byte outputIndex, byte deviceIndex)
        {
            RecentlySelectedOutput = outputIndex;
            ClearFlagsNameReadIsScheduled();

            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            CommunicationController.Schedule(CreateReadLevelOperation(deviceIndex, outputIndex, GroupOrDevice.Device, (data => OnItemLevelRead(outputIndex, data))), Priority.Monitoring);
            CommunicationController.Schedule(CreateReadUsedAddresses(outputIndex), Priority.Monitoring);
            CommunicationController.Schedule(CreateRequestLampFailures(outputIndex), Priority.Monitoring);
            CommunicationController.Schedule(CreateRequestSlaveFailures(outputIndex), Priority.Monitoring);
            CommunicationController.Schedule(CreateReadTimersOperation(deviceIndex, outputIndex, GroupOrDevice.Device, data => TimersRead?.Invoke(this, new TimersEventArgs(data.ToArray()))), Priority.Monitoring);
            // Status is requested for the seven-item package containing the device: for device 17,
            // CalculateOffset gives 14.
            CommunicationController.Schedule(CreateReadStatus(outputIndex, CalculateOffset(deviceIndex, 7), GroupOrDevice.Device, data => OnDeviceStatusRead(StatusesEventArgs.CreateForNewDaliDevice(data.ToArray()))), Priority.Monitoring);
        }

        /// <summary>
        /// Schedules data to be refreshed for specific group.
        /// </summary>
        public virtual void ScheduleCyclicRefreshDetailedGroupData(byte outputIndex, byte groupIndex)
        {
            RecentlySelectedOutput = outputIndex;
            ClearFlagsNameReadIsScheduled();

            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            CommunicationController.Schedule(CreateReadLevelOperation(groupIndex, outputIndex, GroupOrDevice.Group, (data => OnItemLevelRead(outputIndex, data))), Priority.Monitoring);
            CommunicationController.Schedule(CreateReadUsedAddresses(outputIndex), Priority.Monitoring);
            CommunicationController.Schedule(CreateRequestLampFailures(outputIndex), Priority.Monitoring);
            CommunicationController.Schedule(CreateRequestSlaveFailures(outputIndex), Priority.Monitoring);

            CommunicationController.Schedule(CreateReadGroupStatusOperation(groupIndex, outputIndex, data => OnGroupStatusRead(outputIndex, data)), Priority.Monitoring);
            if (Capabilities.HasBurnInTimersAndOperatingHoursForGroups)
            {
                CommunicationController.Schedule(CreateReadTimersOperation(groupIndex, outputIndex, GroupOrDevice.Group, data =>
                {
                    // Null replies are skipped, so TimersRead is never raised without data here.
                    if (data != null)
                    {
                        TimersRead?.Invoke(this, new TimersEventArgs(data.ToArray()));
                    }
                }), Priority.Monitoring);
            }
            CommunicationController.Schedule(CreateRequestEmergencyCapable(outputIndex), Priority.Monitoring);
        }

        /// <summary>
        /// Polls an output overview by package: one status read and one level read per seven-item
        /// package that holds a used device or an active group, plus names for groups with slaves
        /// and for every used device.
        /// </summary>
        public override void ScheduleCyclicRefreshOfOverviewData(byte outputIndex)
        {
            RecentlySelectedOutput = outputIndex;
            ClearFlagsNameReadIsScheduled();

            // Example: used devices 3, 9, 10 and 20 give packages 0, 7 and 14, so three status
            // reads and three level reads are scheduled.
            var groupsWhichMayExtendSoftwareNumber = GetEnabledDevicesGrouppedInOffsets(outputIndex, 7).ToList();
            // These are deferred LINQ queries; their operations are created only when the
            // sequences are enumerated.
            IEnumerable<IOperation> readDevicesLevelOperations = from doffset in groupsWhichMayExtendSoftwareNumber select CreateReadLevelOperation(doffset, outputIndex, GroupOrDevice.Device, (data => OnItemLevelRead(outputIndex, data)));
            IEnumerable<IOperation> readDevicesOperations = from deviceOffset in groupsWhichMayExtendSoftwareNumber select CreateReadStatus(outputIndex, deviceOffset, GroupOrDevice.Device, data => OnDeviceStatusRead(StatusesEventArgs.CreateForNewDaliDevice(data.ToArray())));
            var groupsOffsets = GetEnabledGroupsGrouppedInOffsets(outputIndex, 7).ToList();
            IEnumerable<IOperation> readGroupsLevelOperations = from doffset in groupsOffsets select CreateReadLevelOperation(doffset, outputIndex, GroupOrDevice.Group, (data => OnItemLevelRead(outputIndex, data)));
            IEnumerable<IOperation> readAllGroupsOperations = from groupOffset in groupsOffsets select CreateReadStatus(outputIndex, groupOffset, GroupOrDevice.Group, data => OnDeviceStatusRead(StatusesEventArgs.CreateForNewDaliDevice(data.ToArray())));

            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            CommunicationController.Schedule(CreateReadUsedAddresses(outputIndex), Priority.Monitoring);
            CommunicationController.Schedule(CreateRequestEmergencyCapable(outputIndex), Priority.Monitoring);

            CommunicationController.Schedule(readDevicesOperations, Priority.Monitoring);
            CommunicationController.Schedule(readDevicesLevelOperations, Priority.Monitoring);

            CommunicationController.Schedule(readAllGroupsOperations, Priority.Monitoring);
            CommunicationController.Schedule(readGroupsLevelOperations, Priority.Monitoring);
            // Only groups that contain at least one slave get a name read.
            foreach (var item in Outputs.ElementAt(outputIndex).GetGroupsWithNotReadName().Where(dg => dg.Slaves.Count() > 0))
                item.GroupConfiguration.Name = GetName(outputIndex, item.GroupIndex, GroupOrDevice.Group, false, true);
            // UsedAddresses can be null before the addresses have been read; in that case no
            // device names are requested.
            var IndexesOfDevices = Outputs.ElementAt(outputIndex).UsedAddresses?.UsedDevicesIds;
            if (IndexesOfDevices != null)
            {
                foreach (int i in IndexesOfDevices)
                {
                    byte index = (byte)i;
                    GetName(outputIndex, index, GroupOrDevice.Device, false, true);
                }
            }
        }
        #endregion DeviceFunctionality

        /// <summary>
        /// Resets the base state and also the name-read flags, so names can be requested again
        /// later.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            ClearFlagsNameReadIsScheduled();
        }

        /// <summary>
        /// Replaces the monitoring queue with the standard read set of every output; unlike the
        /// per-output refreshes, it leaves RecentlySelectedOutput unchanged.
        /// </summary>
        public override void ScheduleCyclicRefreshOfGeneralData()
        {

            ClearFlagsNameReadIsScheduled();
            CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Monitoring);
            for (byte output = 0; output < NumberOfDaliOutputs; output++)
                CommunicationController.Schedule(this.CreateOperations(output, true, true, true, true, true, true, true, false, false, Capabilities.HasInformationAboutMemory), Priority.Monitoring);
        }

        /// <summary>
        /// Offsets that are not a multiple of 7 throw. The offset is sent with the high bit set as
        /// the group marker, so offset 7 becomes 0x87, and 10 elements are read back starting at
        /// index 1.
        /// </summary>
        public IOperation CreateReadGroupConfigOperation(byte offset, byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            if (offset % 7 != 0)
                throw new InvalidOperationException("Group offset can be set only to value 0,7,14.");
            return Builder.
                WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { DaliRequestCreator.RequestCommand, channel, (byte)Command.ReadAddressGroupConfiguration, (byte)(offset | 0x80) }, PropertyDataType.UnsignedInt, 1).
                ReadProperty(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.UnsignedInt, resultHandler, 1).
                BuildOperation(Command.ReadAddressGroupConfiguration.CreatePropertyName(channel, offset, GroupOrDevice.Group), GetDataVerificator(Command.ReadAddressGroupConfiguration));
        }

        /// <summary>
        /// For each output this queues ten slave-configuration packages (offsets 0, 7, ..., 63),
        /// group packages at 0, 7 and 14, then the enabled slaves, enabled groups and ETS emergency
        /// converters. The base class requests follow after all of these.
        /// </summary>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            List<IOperationRequest> operations = new List<IOperationRequest>();
            for (byte i = 0; i < NumberOfDaliOutputs; i++)
            {
                // Copies of the loop variables are needed because C# for-loop variables are shared
                // across iterations; without them every callback would see the final values.
                byte capturedChannel = i;
                for (byte j = 0; j < 10; j++)
                {
                    byte dev = (byte)(j * 7);
                    operations.Add(new OperationRequest(CreateReadSlaveConfigProperty(dev, capturedChannel, data => UpdateSlaveConfig(capturedChannel, data, dev))));
                }
                operations.Add(new OperationRequest(CreateReadGroupConfigOperation(0, capturedChannel, data => UpdateGroupConfig(capturedChannel, data, 0))));
                operations.Add(new OperationRequest(CreateReadGroupConfigOperation(7, capturedChannel, data => UpdateGroupConfig(capturedChannel, data, 7))));
                operations.Add(new OperationRequest(CreateReadGroupConfigOperation(14, capturedChannel, data => UpdateGroupConfig(capturedChannel, data, 14))));
                operations.Add(new OperationRequest(CreateReadEnabledSlavesOperation(capturedChannel, data => SetDevicesConfiguredAsSlaveControlled(capturedChannel, data))));
                operations.Add(new OperationRequest(CreateReadEnabledGroupsOperation(capturedChannel, data => SetGroupsEnabled(capturedChannel, data))));
                operations.Add(new OperationRequest(CreateReadConvertersEnabledInEts(capturedChannel, data => SetDevicesConfiguredAsEmergencyInEts(capturedChannel, data))));
            }
            operations.AddRange(base.GetOperationRequestsToBeExecutedAfterConnecting());
            return operations;
        }


        /// <summary>
        /// Clears the flags on every output, letting GetName queue name reads again.
        /// </summary>
        public void ClearFlagsNameReadIsScheduled()
        {
            foreach (var item in Outputs)
            {
                item.ClearFlagsNameReadIsScheduled();
            }
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Integer division rounds down to the start of the package: item 17 in packages of 7 gives
        /// 14, and item 7 gives 7.
        /// </summary>
        private byte CalculateOffset(byte itemNumber, byte numberOfItemsInOnePackage)
        {
            return (byte)((itemNumber / numberOfItemsInOnePackage) * numberOfItemsInOnePackage);
        }

        /// <summary>
        /// Maps each used device id to the start of its package and drops duplicates; the order
        /// follows the first occurrence in the used ids.
        /// </summary>
        private IEnumerable<byte> GetEnabledDevicesGrouppedInOffsets(byte channel, byte packageSize)
        {
            var usedDevices = OutputsInternal[channel].UsedAddresses.UsedDevicesIds;
            return (from groupIndex in usedDevices
                    select (byte)(groupIndex / packageSize)).Distinct()
                   .Select(item => (byte)(item * packageSize));
        }

        /// <summary>
        /// Same package mapping as for devices, but applied to the indexes of active groups.
        /// </summary>
        private IEnumerable<byte> GetEnabledGroupsGrouppedInOffsets(byte channel, byte packageSize)
        {
            var activeGroups = OutputsInternal[channel].DaliGroups.Where(g => g.IsActive);
            return (from @group in activeGroups
                    select (byte)(@group.GroupIndex / packageSize)).Distinct()
                   .Select(item => (byte)(item * packageSize));
        }


        #endregion private methods
        /// <summary>
        /// Shows the general help source, resolved from a resource name pattern in the assembly
        /// that defines DaliDevice, whatever help page is requested.
        /// </summary>
        public override void DisplayHelp(HelpPage helpPage, IHelpDisplayer helpDisplayer)
        {

            helpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("Extension.DALI.Help.DgsxHelp_General_{0}.mht", typeof(DaliDevice).Assembly));
        }

        /// <summary>
        /// These explicit interface members forward to the inherited methods of the same name, so
        /// they can be reached only through an IDgsxDevice reference.
        /// </summary>
        void IDgsxDevice.UpdateGroupMembership(byte output, byte groupNumber, IEnumerable<byte> rawData)
        {
            UpdateGroupMembership(output, groupNumber, rawData);
        }

        void IDgsxDevice.SetUsedAddresses(byte output, IEnumerable<byte> rawData)
        {
            SetUsedAddresses(output, rawData);
        }

        void IDgsxDevice.SetSlaveFailures(byte output, IEnumerable<byte> rawData)
        {
            SetSlaveFailures(output, rawData);
        }

        void IDgsxDevice.SetLampFailures(byte output, IEnumerable<byte> rawData)
        {
            SetLampFailures(output, rawData);
        }
    }


}
