/*
 * Reads and writes per-channel group-monitoring values on a device by building request payloads,
 * wrapping them in named operations and handing them to the communication controller's scheduler.
 * It also assembles cached GroupMonitoring objects from parameter batches held in the base
 * service's ReadAllChannelParameters. Reads follow one pattern: open a read session, pick a
 * property id and a second selector byte, build the payload, then schedule it with a
 * caller-supplied callback that receives the response bytes. Writes resolve an input index from
 * the device description and send either a fixed value or a float in reversed byte order. The
 * parameter batches must be present before a channel's GroupMonitoring is requested, and Clear
 * empties both the cache and those batches.
 */
using System;
using lanleLor.Base.Interfaces.Communication;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Communication.Model;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using Extension.Elvotix.Communication.Model.Handle;

namespace Extension.Elvotix.Communication.Services
{
    /// <summary>
    /// Keeps one GroupMonitoring per channel in a private cache, and relies on the base class for
    /// the session, the operation builder, the scheduler, the device description and the shared
    /// parameter store.
    /// </summary>
    public class GroupMonitoringService : BaseService, IGroupMonitoringService
    {
        /// <summary>
        /// Per-channel cache filled lazily by GetChannelGroupMonitoringParameters, with at most one
        /// entry per ChannelIndex because a lookup always runs before an add. It is replaced, not
        /// mutated, by Clear, so GroupMonitoring objects already handed out stay usable by their
        /// holders.
        /// </summary>
        private List<GroupMonitoring> _groupsMonitoring;

        /// <summary>
        /// Settable dependency used only by ResetTotalEnergyMeter; it must be assigned before that
        /// call or the call throws a NullReferenceException.
        /// </summary>
        public ISahDependencyChecker DependencyChecker { get; set; }

        /// <summary>
        /// Passes every dependency to the base service and starts with an empty cache, so the first
        /// request for any channel builds its GroupMonitoring from the stored batches.
        /// </summary>
        public GroupMonitoringService(lanleLor.Base.Interfaces.ICommunicationController communicationController,
                                        ISession session,
                                        IOperationCreator operationCreator,
                                        IDeviceDescriptionProvider deviceDescriptionProvider,
                                        IFramesService framesService)
            : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
            _groupsMonitoring = new List<GroupMonitoring>();
        }

        /// <summary>
        /// Lazy iterator: nothing runs until enumeration, and each step may build and cache a
        /// channel. GroupBy keeps the order in which channels first appear, so batches stored for
        /// channels 3, 1, 3 yield channel 3 then channel 1. Only the group keys are used here; the
        /// batches are selected again per channel. An empty store yields nothing.
        /// </summary>
        public IEnumerable<GroupMonitoring> GetAllGroupMonitoringParameters()
        {
            var groupedAllChannelParametersArgs = ReadAllChannelParameters
                    .GroupBy(x => x.ChannelIndex);

            foreach (var channelParametersArgs in groupedAllChannelParametersArgs)
            {
                yield return GetChannelGroupMonitoringParameters(channelParametersArgs.Key);
            }
        }

        /// <summary>
        /// Returns the cached object for the channel or builds one on the first call. It is not
        /// rebuilt when new batches arrive later; only Clear forces a rebuild.
        /// </summary>
        public GroupMonitoring GetChannelGroupMonitoringParameters(ushort channel)
        {
            var channelGroupMonitoring = _groupsMonitoring.FirstOrDefault(x => x.ChannelIndex == channel);
            if (channelGroupMonitoring == null)
            {
                // Collects the channel's batch data only to test that at least one batch exists;
                // the constructor below receives the full batch objects instead.
                var payloads = ReadAllChannelParameters
                    .Where(x => x.ChannelIndex == channel)
                    .OrderBy(x => x.BatchIndex)
                    .Select(x => x.Data)
                    .ToList();

                // With no stored batches for the channel this throws an ArgumentNullException
                // whose message is the text shown, and nothing is cached, so a later call retries
                // once batches are present.
                if (!payloads.Any())
                    throw new ArgumentNullException($"There are no group monitoring parameters for {channel}.");

                var functionId = HexUtils.ConvertToHexString((ushort)ExtendedPropertyFunctionCode.GroupMonitoring);
                // First throws InvalidOperationException when the device description has no
                // function with this id, again leaving the cache unchanged.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x  => x.Id == functionId);
                // Batches are sorted by BatchIndex before construction, so batches stored as 2, 0,
                // 1 reach GroupMonitoring as 0, 1, 2 whatever order they were read in.
                channelGroupMonitoring = new GroupMonitoring(ReadAllChannelParameters
                    .Where(x => x.ChannelIndex == channel)
                    .OrderBy(x => x.BatchIndex)
                    .ToList(), function);
                // Caching only after a successful build means a failure at either check leaves no
                // partial entry behind.
                _groupsMonitoring.Add(channelGroupMonitoring);
            }

            return channelGroupMonitoring;
        }

        /// <summary>
        /// Delegates to the base service with the group-monitoring function id, producing the
        /// operations that read this channel's needed parameters.
        /// </summary>
        public IEnumerable<IOperationRequest> GetAllGroupMonitoringParametersOperation(ushort channel)
        {
            return GetAllNeeddedParametersOperations(channel, HexUtils.ConvertToHexString((ushort)ExtendedPropertyFunctionCode.GroupMonitoring));
        }

        /// <summary>
        /// Resets both halves of the state together. After this,
        /// GetChannelGroupMonitoringParameters throws for every channel until batches are read
        /// again, and GetAllGroupMonitoringParameters yields nothing.
        /// </summary>
        public override void Clear()
        {
            _groupsMonitoring = new List<GroupMonitoring>();
            ReadAllChannelParameters.Clear();
        }

        /// <summary>
        /// Always schedules cyclically at medium priority; unlike GetPower it takes no
        /// execution-mode argument.
        /// </summary>
        public void GetCurrent(ushort channelIndex, Action<byte[]> responseAction)
        {
            // Every read in this class opens the session with BeginRead(20) before building its
            // operation, and every write opens it with BeginWrite(20).
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.Current;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            // The second argument follows the same pattern across this class: 0x04 with a two-byte
            // data array, 0x05 with three bytes and 0x08 with six.
            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            // The operation name is built from the command, the channel and the property id, so
            // reads that share a property id on the same channel get the same name.
            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.Cyclic);
        }

        /// <summary>
        /// Same request as GetCurrent apart from the property id; the caller may choose the
        /// execution mode, which defaults to cyclic.
        /// </summary>
        public void GetPower(ushort channelIndex, Action<byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Cyclic)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.Power;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, executionMode);
        }

        /// <summary>
        /// The energy reads differ from the other reads only by passing an extra 500 argument to
        /// InvokeFunctionProperty.
        /// </summary>
        public void GetTotalEnergyConsumptionValue(ushort channelIndex, Action<byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Cyclic)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TotalEnergyConsumption;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction, 500)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, executionMode);
        }

        /// <summary>
        /// Unlike the other energy reads, this one sends MonitoringParameters_1 as the selector
        /// byte.
        /// </summary>
        public void GetTotalEnergyConsumptionDate(ushort channelIndex, Action<byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Cyclic)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TotalEnergyConsumptionDate;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters_1;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction, 500)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, executionMode);
        }

        /// <summary>
        /// Same shape as GetTotalEnergyConsumptionValue, with its own property id and the
        /// MonitoringParameters selector.
        /// </summary>
        public void GetTodayTotalEnergyConsumption(ushort channelIndex, Action<byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Cyclic)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TodayTotalEnergyConsumption;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction, 500)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, executionMode);
        }

        /// <summary>
        /// Scheduled as BackgroundSingle rather than cyclic. It uses the same property id as
        /// GetTotalEnergyPeriodConsumptionDay1To3, so the two produce the same operation name for a
        /// channel and differ only in the selector byte.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionGroup(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TotalEnergyPeriodConsumptionDay0;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringConditions_1;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.BackgroundSingle);
        }

        /// <summary>
        /// Sends the literal selector 0x12 instead of an enum value, with the same property id as
        /// GetCurrentOverloadLimit, so both produce the same operation name for a channel.
        /// </summary>
        public void GetMonitoringLoadStatusThresholds(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.GroupMonitoringUnderloadStandbyLimit;
            byte propertyGi = 0x12;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.Cyclic);
        }

        /// <summary>
        /// The property id sent is GroupMonitoringUnderloadStandbyLimit; the request is built from
        /// the code, whatever the method name says.
        /// </summary>
        public void GetCurrentOverloadLimit(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.GroupMonitoringUnderloadStandbyLimit;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.Cyclic);
        }

        /// <summary>
        /// The property id sent is GroupMonitoringOverloadLimit with the MonitoringParameters
        /// selector.
        /// </summary>
        public void GetCurrentInOperationLimit(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.GroupMonitoringOverloadLimit;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.Cyclic);
        }

        /// <summary>
        /// The property id sent is GroupMonitoringInOperationLimit with the MonitoringParameters
        /// selector.
        /// </summary>
        public void GetCurrentUnderloadLimit(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.GroupMonitoringInOperationLimit;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.Cyclic);
        }

        /// <summary>
        /// The property id sent is GroupMonitoringStandbyLimit with the MonitoringParameters
        /// selector.
        /// </summary>
        public void GetCurrentStandbyLimit(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.GroupMonitoringStandbyLimit;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.Cyclic);
        }

        /// <summary>
        /// Scheduled as BackgroundSingle with the MonitoringParameters_2 selector.
        /// </summary>
        public void GetTotalEnergyPeriodHistoryIndex(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TotalEnergyPeriodColsumptionHistoryIndex;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters_2;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });
            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.BackgroundSingle);
        }

        /// <summary>
        /// Shares its property id with GetTotalEnergyPeriodConsumptionGroup but sends
        /// MonitoringParameters_8, the same selector GetTotalEnergyPeriodConsumptionDay4To6 uses
        /// with a different property id.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionDay1To3(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TotalEnergyPeriodConsumptionDay0;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters_8;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.BackgroundSingle);
        }

        /// <summary>
        /// Sends the Day3 property id with the MonitoringParameters_8 selector and is scheduled
        /// once in the background.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionDay4To6(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TotalEnergyPeriodConsumptionDay3;
            byte propertyGi = (byte)GroupMonitoringFirstParameterValue.MonitoringParameters_8;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.BackgroundSingle);
        }

        /// <summary>
        /// Sends the Day6 property id with the MonitoringParameters_4 selector.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionDay7(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)GroupMonitoringPropertyFunctionCode.TotalEnergyPeriodConsumptionDay6;
            byte propertyGi = (byte) GroupMonitoringFirstParameterValue.MonitoringParameters_4;

            var prop = RequestUtils.BuildRequestPayload((byte)FunctionGroup.UniversalDigitalChannel, 0x04, channelIndex, new[] { propertyId, propertyGi });

            var operation = Builder
                .InvokeFunctionProperty(0xE3, 0x00, prop, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.InvokePropertyFunction, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.Medium, ExecutionMode.BackgroundSingle);
        }

        /// <summary>
        /// Returns false without opening a session or scheduling anything when the dependency
        /// checker reports the reset input as disabled for the channel. Otherwise it schedules the
        /// write at high priority and returns true; true only means the write was scheduled, not
        /// that the device accepted it.
        /// </summary>
        public bool ResetTotalEnergyMeter(ushort channelIndex)
        {
            var inputId = DependencyChecker.IsInputEnabled(channelIndex, GroupMonitoringInputHandle.AL_GROUP_MONITORING_RESET_TOTAL_ENERGY_CONSUMPTION.ToString());
            if (!inputId)
                return inputId;

            Session.BeginWrite(20);

            // The input index is looked up from the device description by the same handle name the
            // dependency check used, so both address the same input.
            var inputIndexFromChannel = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, GroupMonitoringInputHandle.AL_GROUP_MONITORING_RESET_TOTAL_ENERGY_CONSUMPTION.ToString());
            byte gi = 0x01;
            byte value = 0x01;
            // Three data bytes: the input index, then the fixed values 0x01 and 0x01 as assigned
            // above.
            byte[] payload = RequestUtils.BuildRequestPayload((byte)FunctionGroup.GeneralPurpose, 0x05, channelIndex, new[] { inputIndexFromChannel, gi, value });

            // No response callback and no execution mode are passed here, unlike the reads, so the
            // caller gets no reply bytes from this write.
            var operation = Builder
                .InvokeFunctionProperty((byte)ExpandedProtectionFunctionCode.AlphaPlus, 0x00, payload)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.SetAttribute, channelIndex, inputIndexFromChannel));

            CommunicationController.Schedule(operation, Priority.High);
            return inputId;
        }

        /// <summary>
        /// The flag picks which of two input handles is written: true selects
        /// AL_GROUP_MONITORING_MAXIMUM_THRESHOLD, false the _1 variant. The three setters below
        /// follow the same pattern.
        /// </summary>
        public void SetOverloadMaximumThreshold(byte channelIndex, float limit, bool current)
        {
            string input = current ? GroupMonitoringInputHandle.AL_GROUP_MONITORING_MAXIMUM_THRESHOLD.ToString() : GroupMonitoringInputHandle.AL_GROUP_MONITORING_MAXIMUM_THRESHOLD_1.ToString();

            Session.BeginWrite(20);

            var inputIndexFromChannel = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);
            byte gi = 0x04;
            // BitConverter.GetBytes returns the float in the host's byte order; the payload takes
            // the bytes from last to first. On a little-endian host, 1.5f is IEEE 754 0x3FC00000,
            // GetBytes gives 00 00 C0 3F, and the payload carries 3F C0 00 00, most significant
            // byte first.
            byte[] value = BitConverter.GetBytes(limit);
            // Six data bytes: the input index, the selector 0x04, then the four float bytes.
            byte[] payload = RequestUtils.BuildRequestPayload((byte)FunctionGroup.GeneralPurpose, 0x08, channelIndex, new[] { inputIndexFromChannel, gi, value[3], value[2], value[1], value[0] });

            var operation = Builder
                .InvokeFunctionProperty((byte)ExpandedProtectionFunctionCode.AlphaPlus, 0x00, payload)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.SetAttribute, channelIndex, inputIndexFromChannel));

            // Writes are scheduled at high priority with no callback, the same way as the reset.
            CommunicationController.Schedule(operation, Priority.High);
        }

        /// <summary>
        /// Same encoding as SetOverloadMaximumThreshold. The flag picks
        /// AL_GROUP_MONITORING_OVERLOAD_THRESHOLD or its _1 variant.
        /// </summary>
        public void SetInOperationOverloadThreshold(byte channelIndex, float limit, bool current)
        {
            string input = current ? GroupMonitoringInputHandle.AL_GROUP_MONITORING_OVERLOAD_THRESHOLD.ToString() : GroupMonitoringInputHandle.AL_GROUP_MONITORING_OVERLOAD_THRESHOLD_1.ToString();

            Session.BeginWrite(20);

            var inputIndexFromChannel = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);

            byte gi = 0x04;
            byte[] value = BitConverter.GetBytes(limit);
            byte[] payload = RequestUtils.BuildRequestPayload((byte)FunctionGroup.GeneralPurpose, 0x08, channelIndex, new[] { inputIndexFromChannel, gi, value[3], value[2], value[1], value[0] });

            var operation = Builder
                .InvokeFunctionProperty((byte)ExpandedProtectionFunctionCode.AlphaPlus, 0x00, payload)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.SetAttribute, channelIndex, inputIndexFromChannel));

            CommunicationController.Schedule(operation, Priority.High);
        }

        /// <summary>
        /// Same encoding. The flag picks AL_GROUP_MONITORING_IN_OPERATION_THRESHOLD or its _1
        /// variant.
        /// </summary>
        public void SetUnderloadInOperationThreshold(byte channelIndex, float limit, bool current)
        {
            string input = current ? GroupMonitoringInputHandle.AL_GROUP_MONITORING_IN_OPERATION_THRESHOLD.ToString() : GroupMonitoringInputHandle.AL_GROUP_MONITORING_IN_OPERATION_THRESHOLD_1.ToString();

            Session.BeginWrite(20);

            var inputIndexFromChannel = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);
            byte gi = 0x04;
            byte[] value = BitConverter.GetBytes(limit);
            byte[] payload = RequestUtils.BuildRequestPayload((byte)FunctionGroup.GeneralPurpose, 0x08, channelIndex, new[] { inputIndexFromChannel, gi, value[3], value[2], value[1], value[0] });

            var operation = Builder
                .InvokeFunctionProperty((byte)ExpandedProtectionFunctionCode.AlphaPlus, 0x00, payload)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.SetAttribute, channelIndex, inputIndexFromChannel));

            CommunicationController.Schedule(operation, Priority.High);
        }

        /// <summary>
        /// Same encoding. The flag picks AL_GROUP_MONITORING_STAND_BY_THRESHOLD or its _1 variant.
        /// </summary>
        public void SetStandbyUnderloadThreshold(byte channelIndex, float limit, bool current)
        {
            string input = current ? GroupMonitoringInputHandle.AL_GROUP_MONITORING_STAND_BY_THRESHOLD.ToString() : GroupMonitoringInputHandle.AL_GROUP_MONITORING_STAND_BY_THRESHOLD_1.ToString();

            Session.BeginWrite(20);

            var inputIndexFromChannel = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);
            byte gi = 0x04;
            byte[] value = BitConverter.GetBytes(limit);
            byte[] payload = RequestUtils.BuildRequestPayload((byte)FunctionGroup.GeneralPurpose, 0x08, channelIndex, new[] { inputIndexFromChannel, gi, value[3], value[2], value[1], value[0] });

            var operation = Builder
                .InvokeFunctionProperty((byte)ExpandedProtectionFunctionCode.AlphaPlus, 0x00, payload)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.SetAttribute, channelIndex, inputIndexFromChannel));

            CommunicationController.Schedule(operation, Priority.High);
        }

        /// <summary>
        /// Unlike the other reads, this one uses the literal 0x04 as the first payload argument,
        /// 0xD1 as the function code and the ReadProperties command in its operation name. It runs
        /// once in the background at high priority.
        /// </summary>
        public void GetString(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte propertyId = (byte)ExtendedPropertyPropertyCode.StringParameter;
            // Three data bytes: the string-parameter property id, then the literals 0x00 and 0x1C.
            byte[] payload = RequestUtils.BuildRequestPayload(0x04, 0x05, channelIndex, new[] { propertyId, (byte)0x00, (byte)0x1C });

            var operation = Builder
                .InvokeFunctionProperty(0xD1, 0x00, payload, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadProperties, channelIndex, propertyId));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.BackgroundSingle);
        }

        /// <summary>
        /// Overrides the base member with 36 fixed parameter names. A new list is created on every
        /// call, so a caller may change the result without affecting later calls.
        /// </summary>
        public override IEnumerable<string> GetNeddedParameters()
        {
            return new List<string>()
            {
                "PID_GROUP_MONITORING_CURRENT_MEASUREMENT_UNITS",
                "PID_GROUP_MONITORING_VALUE_PERCENT",
                "PID_GROUP_MONITORING_VALUE",
                "PID_GROUP_MONITORING_POWER_CALCULATION",
                "PID_GROUP_MONITORING_ENABLE_ENERGY_CONSUMPTION",
                "PID_GROUP_MONITORING_MONITOR_LOAD_STATUS",
                "PID_GROUP_MONITORING_POWER_VALUE_UNITS",
                "PID_GROUP_MONITORING_VALUE_POWER_PERCENT",
                "PID_GROUP_MONITORING_VALUE_POWER",
                "PID_GROUP_MONITORING_ENERGY_VALUE_UNITS",
                "PID_GROUP_MONITORING_TOTAL_METERS",
                "PID_GROUP_MONITORING_VALUE_ENERGY_PERCENT",
                "PID_GROUP_MONITORING_VALUE_ENERGY",
                "PID_GROUP_MONITORING_RESET_VIA_GO",
                "PID_GROUP_MONITORING_RESET_VIA_MIREREN",
                "PID_GROUP_MONITORING_MONITORING_OPTION",
                "PID_GROUP_MONITORING_MEASUREMENT_UNIT_1",
                "PID_GROUP_MONITORING_MAXIMUM_THRESHOLD_A_MAX",
                "PID_GROUP_MONITORING_MAXIMUM_THRESHOLD_W_MAX",
                "PID_GROUP_MONITORING_OVERLOAD_THRESHOLD_A",
                "PID_GROUP_MONITORING_OVERLOAD_THRESHOLD_W",
                "PID_GROUP_MONITORING_IN_OPERATION_THRESHOLD_A",
                "PID_GROUP_MONITORING_IN_OPERATION_THRESHOLD_W",
                "PID_GROUP_MONITORING_STAND_BY_VALUE_A",
                "PID_GROUP_MONITORING_STAND_BY_VALUE_W",
                "PID_GROUP_MONITORING_CHANGE_VIA_GO",
                "PID_GROUP_MONITORING_CHANGE_VIA_MIREREN",
                "PID_GROUP_MONITORING_RESULT_AS",
                "PID_GROUP_MONITORING_RESULT_WHEN_MAX_CONSUMPTION",
                "PID_GROUP_MONITORING_RESULT_WHEN_OVERLOAD",
                "PID_GROUP_MONITORING_RESULT_WHEN_INOPERATION",
                "PID_GROUP_MONITORING_RESULT_WHEN_UNDERLOAD",
                "PID_GROUP_MONITORING_RESULT_WHEN_STAND_BY",
                "PID_GROUP_MONITORING_RESULT_WHEN_ON",
                "PID_GROUP_MONITORING_MIREREN_TOOL_ACTIVE",
                "PID_GROUP_MONITORING_MEASUREMENT_UNIT_2"
            };
        }

        /// <summary>
        /// Explicit interface implementation: calls made through IService reach the base class's
        /// IsSimulatedDevice directly.
        /// </summary>
        bool IService.IsSimulatedDevice() => base.IsSimulatedDevice();
    }
}
