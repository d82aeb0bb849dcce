/*
 * Drives the shutter channels of a device through the communication controller, all against the
 * device function identified by ShutterFunctionId. Per-channel parameter snapshots are built from
 * batches already collected in ReadAllChannelParameters and are cached in _shutters. State reads
 * come in two forms: bulk reads that report through the six events, and periodic per-channel reads
 * that hand raw response bytes to a caller's callback. Commands are one-value data writes to named
 * channel inputs, each gated by DependencyChecker and scheduled once at user priority. Clear drops
 * both the cached snapshots and the collected batches, so later snapshot requests need fresh
 * parameter reads.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Xml.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Services
{
    /// <summary>
    /// Shutter service built on BaseService; it uses members not declared here (Session, Builder,
    /// CommunicationController, DeviceDescriptionProvider, OperationNameCreator,
    /// ReadAllChannelParameters, ReadAllStatesFromChannel, GetAllNeeddedParametersOperations) to
    /// build and schedule every request.
    /// </summary>
    public class ShutterService : BaseService, Interfaces.IShutterService
    {
        #region Fields
        /// <summary>
        /// Id of the shutter function. HexUtils.ConvertToHexString turns it into the string form
        /// used to find the function entry in the device description and to build the bulk read
        /// payloads, so that string must equal the Id the device description uses.
        /// </summary>
        private const ushort ShutterFunctionId = 0xE005;

        /// <summary>
        /// Cache of Shutter snapshots, searched by ChannelIndex and filled only on a cache miss in
        /// GetShutterChannelParameters; Clear replaces it with a new empty list.
        /// </summary>
        private List<Shutter> _shutters;
        #endregion

        #region Properties
        /// <summary>
        /// Must be assigned before any command method runs, because every command calls
        /// IsInputEnabled on it first and the constructor leaves it unset; a null value makes the
        /// command throw NullReferenceException before anything is scheduled.
        /// </summary>
        public ISahDependencyChecker DependencyChecker { get; set; }
        #endregion

        #region Events
        /// <summary>
        /// The two ushort events are passed to ReadAllStatesFromChannel by ReadAllBlindsPosition
        /// and ReadAllSlatsPosition, the only bulk reads here that request two-byte values.
        /// </summary>
        public event EventHandler<CommunicationEvent<ushort>> ReadAllBlindsPositionEvent;
        public event EventHandler<CommunicationEvent<ushort>> ReadAllSlatsPositionEvent;
        /// <summary>
        /// The four byte events are passed to ReadAllStatesFromChannel by the matching single-byte
        /// bulk reads: statuses of operation, weather alarm masks 1 and 2, and sun protection
        /// statuses.
        /// </summary>
        public event EventHandler<CommunicationEvent<byte>> ReadAllSlatusesOfOperationEvent;
        public event EventHandler<CommunicationEvent<byte>> ReadAllWeatherSafetyAlarmsMask1Event;
        public event EventHandler<CommunicationEvent<byte>> ReadAllWeatherSafetyAlarmsMask2Event;
        public event EventHandler<CommunicationEvent<byte>> ReadAllSunProtectionStatusesEvent;
        #endregion

        #region Constructors
        /// <summary>
        /// Forwards every dependency unchanged to BaseService and starts with an empty snapshot
        /// cache; DependencyChecker is left for the caller to set afterwards.
        /// </summary>
        public ShutterService(ICommunicationController communicationController, Extension.Elvotix.Communication.Requests.ISession session, Extension.Elvotix.Communication.Requests.IOperationCreator operationCreator, Extension.Elvotix.Interfaces.IDeviceDescriptionProvider deviceDescriptionProvider, Extension.Elvotix.Communication.Services.Interfaces.IFramesService framesService)
            : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
            _shutters = new List<Shutter>();
        }

        #endregion

        #region Methods

        #region Public methods
        /// <summary>
        /// Returns the cached Shutter for a channel, or builds one from the parameter batches
        /// already gathered for that channel. The batches must have been read into
        /// ReadAllChannelParameters beforehand, for example through the operations from
        /// GetAllShutterParametersOperation, otherwise the method throws.
        /// </summary>
        public Shutter GetShutterChannelParameters(ushort channel)
        {
            // Cache hit path: a snapshot built earlier is returned as is, even if
            // ReadAllChannelParameters has changed since, until Clear empties the cache.
            Shutter shutter = _shutters.FirstOrDefault(x => x.ChannelIndex == channel);
            
            if (shutter == null)
            {
                // Gathers this channel's batch payloads in BatchIndex order; the list serves only
                // to detect that no batch exists for the channel.
                List<byte[]> dataList = ReadAllChannelParameters
                    .Where(x => x.ChannelIndex == channel)
                    .OrderBy(x => x.BatchIndex)
                    .Select(x => x.Data)
                    .ToList();

                // With no batches for the channel the method throws instead of building an empty
                // Shutter; the formatted text is passed as the exception's argument.
                if (!dataList.Any())
                    throw new ArgumentNullException(string.Format("There are no shutter parameters for {0}.", channel));

                // Finds the shutter function description by comparing each function Id with the
                // hex string of ShutterFunctionId; First throws InvalidOperationException if the
                // device description has no such function.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(ShutterFunctionId));

                // Builds the snapshot from the whole batch entries, not just their Data, again
                // filtered by channel and sorted by BatchIndex. For example, batches with indexes
                // 2, 0, 1 are handed over as 0, 1, 2.
                shutter = new Shutter(ReadAllChannelParameters
                    .Where(x => x.ChannelIndex == channel)
                    .OrderBy(x => x.BatchIndex)
                    .ToList(), function);

                // Caches the new snapshot so the next call for this channel skips the rebuild.
                _shutters.Add(shutter);
            }


            return shutter;
        }

        /// <summary>
        /// Returns the read operations for all parameters this service needs on one channel,
        /// delegating to the base with the shutter function's hex Id; the parameter names come from
        /// GetNeddedParameters.
        /// </summary>
        public IEnumerable<IOperationRequest> GetAllShutterParametersOperation(ushort channel)
        {
            return GetAllNeeddedParametersOperations(channel, HexUtils.ConvertToHexString(ShutterFunctionId));
        }

        /// <summary>
        /// Resets the service's collected data: the snapshot cache gets a new list and the shared
        /// parameter batches are emptied. After this, GetShutterChannelParameters throws for every
        /// channel until new batches arrive.
        /// </summary>
        public override void Clear()
        {
            _shutters = new List<Shutter>();
            // Clearing the batches as well as the cache keeps a later rebuild from mixing old
            // batches with new ones.
            ReadAllChannelParameters.Clear();
        }

        #endregion

        #region Read states

        /// <summary>
        /// Bulk read of state index 44 across the shutter channels with one-byte values;
        /// ReadAllStatesFromChannel receives the method's own name and the Mask1 event that carries
        /// the results.
        /// </summary>
        public void ReadAllWeatherSafetyAlarmsMask1()
        {
            List<byte> payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(ShutterFunctionId),
                44, 1);

            ReadAllStatesFromChannel<byte>(payload, nameof(ReadAllWeatherSafetyAlarmsMask1), ReadAllWeatherSafetyAlarmsMask1Event);
        }

        /// <summary>
        /// Same as the Mask1 read but for state index 45, reported through the Mask2 event.
        /// </summary>
        public void ReadAllWeatherSafetyAlarmsMask2()
        {
            List<byte> payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(ShutterFunctionId),
                45, 1);

            ReadAllStatesFromChannel<byte>(payload, nameof(ReadAllWeatherSafetyAlarmsMask2), ReadAllWeatherSafetyAlarmsMask2Event);
        }

        /// <summary>
        /// Per-channel read of state 44, the state index the Mask1 bulk read uses. The method opens
        /// a read session, builds a channel-addressed DeviceFunctionGetState request carrying the
        /// state index and a second argument, and schedules it periodically at GUI priority; each
        /// response's raw bytes go to responseAction. The other Get methods below follow the same
        /// steps and differ only in their stateRead and arg1 values.
        /// </summary>
        public void GetWeatherSafetyAlarms(ushort channelIndex, Action<byte[]> responseAction)
        {
            // Starts a read session before the operation is built and scheduled, matching the
            // order used by every per-channel read.
            Session.BeginRead(20);

            byte stateRead = 44;
            byte arg1 = 4;

            // Payload layout: addressing type Channel, the value 4, the channel index, then the
            // two bytes stateRead and arg1. With channel 2 the trailing data is {44, 4}.
            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });
            
            // The operation name is built from the command, the channel and stateRead, so the same
            // state read on two channels, or two states on one channel, yields distinct names.
            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            // Periodic mode with GUI priority, unlike the commands, which run once at user
            // priority.
            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Periodic per-channel read of state 1 with argument 3; no bulk read in this class asks
        /// for this state.
        /// </summary>
        public void GetExposedInternalValues(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte stateRead = 1;
            byte arg1 = 3;

            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });

            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Bulk read of state index 2 with one-byte values, reported through
        /// ReadAllSlatusesOfOperationEvent; GetStatusOfOperation reads the same state for a single
        /// channel.
        /// </summary>
        public void ReadShutterAllSlatusesOfOperation()
        {
            List<byte> payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(ShutterFunctionId), 2, 1);

            ReadAllStatesFromChannel<byte>(payload, nameof(ReadShutterAllSlatusesOfOperation), ReadAllSlatusesOfOperationEvent);
        }

        /// <summary>
        /// Periodic per-channel read of state 2 with argument 3, the state covered in bulk by
        /// ReadShutterAllSlatusesOfOperation.
        /// </summary>
        public void GetStatusOfOperation(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte stateRead = 2;
            byte arg1 = 3;

            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });

            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Bulk read of state index 4 with two-byte values; the 2 is passed both to the payload
        /// builder and to ReadAllStatesFromChannel, typed as ushort, and the results go to
        /// ReadAllSlatsPositionEvent.
        /// </summary>
        public void ReadAllSlatsPosition()
        {
            List<byte> payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(ShutterFunctionId), 4, 2);

            ReadAllStatesFromChannel<ushort>(payload, nameof(ReadAllSlatsPosition), ReadAllSlatsPositionEvent, 2);
        }

        /// <summary>
        /// Periodic per-channel read of state 4 with argument 4, the state covered in bulk by
        /// ReadAllSlatsPosition.
        /// </summary>
        public void GetSlatPosition(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte stateRead = 4;
            byte arg1 = 4;

            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });

            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Bulk read of state index 3 with two-byte ushort values, reported through
        /// ReadAllBlindsPositionEvent; the size 2 appears in both calls just as in
        /// ReadAllSlatsPosition.
        /// </summary>
        public void ReadAllBlindsPosition()
        {
            List<byte> payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(ShutterFunctionId), 3, 2);

            ReadAllStatesFromChannel<ushort>(payload, nameof(ReadAllBlindsPosition), ReadAllBlindsPositionEvent, 2);
        }

        /// <summary>
        /// Periodic per-channel read of state 3 with argument 4, the state covered in bulk by
        /// ReadAllBlindsPosition.
        /// </summary>
        public void GetBlindPosition(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte stateRead = 3;
            byte arg1 = 4;

            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });

            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Bulk read of state index 5 with one-byte values, reported through
        /// ReadAllSunProtectionStatusesEvent.
        /// </summary>
        public void ReadAllSunProtectionStatuses()
        {
            List<byte> payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(ShutterFunctionId), 5, 1);

            ReadAllStatesFromChannel<byte>(payload, nameof(ReadAllSunProtectionStatuses), ReadAllSunProtectionStatusesEvent);
        }

        /// <summary>
        /// Periodic per-channel read of state 5 with argument 3, the state covered in bulk by
        /// ReadAllSunProtectionStatuses.
        /// </summary>
        public void GetSunProtectionStatuses(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte stateRead = 5;
            byte arg1 = 3;

            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });

            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Periodic per-channel read of state 12 with argument 34; the state has no bulk
        /// counterpart here, and the caller decodes the raw bytes.
        /// </summary>
        public void GetScenesPosition(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte stateRead = 12;
            byte arg1 = 34;

            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });

            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Periodic per-channel read of state 6 with argument 4; this state also has no bulk
        /// counterpart here.
        /// </summary>
        public void GetSunProtectionSlatAndHeightPosition(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte stateRead = 6;
            byte arg1 = 4;

            byte[] deviceFunctionGetStatePayload = RequestUtils.BuildRequestPayload((byte)AddressingType.Channel, 4, channelIndex, new byte[] { stateRead, arg1 });

            var deviceFunctionGetStateOperation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DeviceFunctionGetState, 0, deviceFunctionGetStatePayload, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionGetState, channelIndex, stateRead));

            CommunicationController.Schedule(deviceFunctionGetStateOperation, Priority.GuiOperation, ExecutionMode.Periodic);
        }
        #endregion

        #region Simple and fast commands. Every command can be sent like that.

        /// <summary>
        /// Sends 0 to the channel's TRAVEL_UP_DOWN input; MoveDown sends 1 to the same input.
        /// Returns false with nothing sent if DependencyChecker reports the input disabled, and
        /// true once the write is scheduled. Every command below follows these same steps and
        /// differs only in the input handle and the value written.
        /// </summary>
        public bool MoveUp(ushort channelIndex)
        {
            // The gate is checked before any session or lookup work, so a disabled input leaves no
            // open write session behind.
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_TRAVEL_UP_DOWN.ToString());

            if (!isEnabled)
                return isEnabled;

            // Opens a write session before the data write is built and scheduled.
            Session.BeginWrite(20);

            // The input index is looked up by handle name in the device description for this
            // channel, so the byte sent depends on that description, not on a fixed number.
            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_TRAVEL_UP_DOWN.ToString());
            byte numberOfValues = 1;
            byte value = 0;

            // Data write payload: addressing value 134, the value 5, the channel, then input
            // index, value count (always 1 here) and the value itself, for example {inputIndex, 1,
            // 0} for up.
            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            // Named like a DeviceFunctionExecute on this channel and input index, although the
            // request itself is a DataWrite.
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            // Scheduled once at user priority, unlike the periodic GUI-priority reads.
            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            // Only reached when the input is enabled, so this always returns true.
            return isEnabled;
        }

        /// <summary>
        /// Same as MoveUp on the TRAVEL_UP_DOWN input but writes 1.
        /// </summary>
        public bool MoveDown(ushort channelIndex)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_TRAVEL_UP_DOWN.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_TRAVEL_UP_DOWN.ToString());
            byte numberOfValues = 1;
            byte value = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }

        /// <summary>
        /// Writes 0 to a stop-travel input; the mode picks which one, as in StepDown and Stop.
        /// </summary>
        public bool StepUp(ushort channelIndex, Extension.Elvotix.Model.Shutter.OperatingMode operatingMode)
        {
            // BlindShutterWithoutSlatAdjustment uses STOP_TRAVEL; every other operating mode uses
            // STOP_TRAVEL_1. Both the gate check and the index lookup use the chosen handle.
            string inputHandle = operatingMode == Extension.Elvotix.Model.Shutter.OperatingMode.BlindShutterWithoutSlatAdjustment ? 
                ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_STOP_TRAVEL.ToString() : 
                ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_STOP_TRAVEL_1.ToString();

            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, inputHandle);

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, inputHandle);
            byte numberOfValues = 1;
            byte value = 0;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }

        /// <summary>
        /// Writes 1 to the mode-selected stop-travel input; StepUp writes 0 to the same input.
        /// </summary>
        public bool StepDown(ushort channelIndex, Extension.Elvotix.Model.Shutter.OperatingMode operatingMode)
        {
            string inputHandle = operatingMode == Extension.Elvotix.Model.Shutter.OperatingMode.BlindShutterWithoutSlatAdjustment ? 
                ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_STOP_TRAVEL.ToString() : 
                ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_STOP_TRAVEL_1.ToString();
            
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, inputHandle);

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, inputHandle);
            byte numberOfValues = 1;
            byte value = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }

        /// <summary>
        /// Picks the input the same way and writes the same value 1 as StepDown, so for a given
        /// mode and channel both methods schedule identical requests.
        /// </summary>
        public bool Stop(ushort channelIndex, Extension.Elvotix.Model.Shutter.OperatingMode operatingMode)
        {
            string inputHandle = operatingMode == Extension.Elvotix.Model.Shutter.OperatingMode.BlindShutterWithoutSlatAdjustment ? 
                ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_STOP_TRAVEL.ToString() : 
                ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_STOP_TRAVEL_1.ToString();
            
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, inputHandle);

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, inputHandle);
            byte numberOfValues = 1;
            byte value = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }

        /// <summary>
        /// Writes 1 to the REFERENCE_TRAVEL input after the usual enable check.
        /// </summary>
        public bool TriggerReferenceTravel(ushort channelIndex)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_REFERENCE_TRAVEL.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_REFERENCE_TRAVEL.ToString());
            byte numberOfValues = 1;
            byte value = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes heightPosition unchanged as the single value byte; any byte from 0 to 255 is
        /// passed on with no range check here.
        /// </summary>
        public bool MoveToHeightPosition(ushort channelIndex, byte heightPosition)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_HEIGH.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_HEIGH.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, heightPosition });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }

        /// <summary>
        /// Writes slatPosition unchanged to the SLATPOSTION input, with no range check here.
        /// </summary>
        public bool MoveToSlatPosition(ushort channelIndex, byte slatPosition)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SLATPOSTION.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SLATPOSTION.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, slatPosition });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));


            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }
        #endregion

        #region Channel commands

        /// <summary>
        /// Writes the flag to the LIMIT_TRAVEL input as 1 for true and 0 for false.
        /// </summary>
        public bool LimitTravelRange(ushort channelIndex, bool limitTravel)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_LIMIT_TRAVEL.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_LIMIT_TRAVEL.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, limitTravel ? (byte)1 : (byte)0 });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }

        /// <summary>
        /// Writes 0 to the LIMIT_TRAVEL_1 input, a different handle from LimitTravelRange;
        /// MoveDownLimited writes 1 to it.
        /// </summary>
        public bool MoveUpLimited(ushort channelIndex)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_LIMIT_TRAVEL_1.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_LIMIT_TRAVEL_1.ToString());
            byte numberOfValues = 1;
            byte value = 0;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);


            return isEnabled;
        }

        /// <summary>
        /// Writes 1 to the LIMIT_TRAVEL_1 input, the counterpart of MoveUpLimited.
        /// </summary>
        public bool MoveDownLimited(ushort channelIndex)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_LIMIT_TRAVEL_1.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_LIMIT_TRAVEL_1.ToString());
            byte numberOfValues = 1;
            byte value = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Recalls a scene through the SCENE_8_BIT input by sending the scene number minus one.
        /// </summary>
        public bool RecallScene(ushort channelIndex, byte sceneNumber)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SCENE_8_BIT.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SCENE_8_BIT.ToString());
            byte numberOfValues = 1;
            // Scene 1 becomes 0 and scene 16 becomes 15; in the default unchecked context scene 0
            // wraps to 255.
            byte value = (byte)(sceneNumber - 1);

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Stores a scene through the same SCENE_8_BIT input that RecallScene uses; only the value
        /// differs.
        /// </summary>
        public bool StoreScene(ushort channelIndex, byte sceneNumber)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SCENE_8_BIT.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SCENE_8_BIT.ToString());
            byte numberOfValues = 1;
            // Scene 1 becomes 128 and scene 16 becomes 143, so storing a scene sends 128 more than
            // recalling it; in the default unchecked context scene 129 wraps to 0.
            byte value = (byte)(sceneNumber + 127);

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes the block flag to the BLOCKING input as 1 or 0.
        /// </summary>
        public bool SetBlock(ushort channelIndex, bool block)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_BLOCKING.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_BLOCKING.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, block ? (byte)1 : (byte)0 });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes a one-bit forced-operation value to the FORCE_OPERATION input, with the mode
        /// deciding polarity. Deactivated returns false at once, before the dependency check and
        /// before any session is opened.
        /// </summary>
        public bool Set1BitForcedOperation(ushort channelIndex, bool isForcedOperation, Extension.Elvotix.Model.Shutter.ForcedOperationMode forcedOperationMode)
        {
            //Type 1
            if (forcedOperationMode == Extension.Elvotix.Model.Shutter.ForcedOperationMode.Deactivated)
                return false;

            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_FORCE_OPERATION.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_FORCE_OPERATION.ToString());
            byte numberOfValues = 1;
            byte value = 0;

            // In the 0-active mode the value is inverted: forcing sends 0 and releasing sends 1.
            if (forcedOperationMode == Extension.Elvotix.Model.Shutter.ForcedOperationMode.Activated1Bit0Active)
            {
                value = isForcedOperation ? (byte)0 : (byte)1;
            }
            // In the 1-active and 2-bit modes forcing sends 1; any other mode keeps the initial 0
            // whatever isForcedOperation is.
            if (forcedOperationMode == Extension.Elvotix.Model.Shutter.ForcedOperationMode.Activated1Bit1Active || forcedOperationMode == Extension.Elvotix.Model.Shutter.ForcedOperationMode.Activated2Bit)
            {
                value = isForcedOperation ? (byte)1 : (byte)0;
            }

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes a two-bit forced-operation value to FORCE_OPERATION_1. Deactivated returns false
        /// before anything is checked or sent; the other modes all use the same encoding.
        /// </summary>
        public bool Set2BitForcedOperation(ushort channelIndex, bool bit1, bool bit2, Extension.Elvotix.Model.Shutter.ForcedOperationMode forcedOperationMode)
        {
            //Type 2
            if (forcedOperationMode == Extension.Elvotix.Model.Shutter.ForcedOperationMode.Deactivated)
                return false;

            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_FORCE_OPERATION_1.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex;
            byte numberOfValues = 1;
            byte value = 0;

            // Both bits set gives 3; the non-short-circuit & on bools evaluates both operands but
            // yields the same result as &&.
            if (bit1 & bit2)
                value = 3;
            // bit1 alone gives 2; bit2 alone and neither bit both leave the initial 0, for example
            // bit1 false and bit2 true sends 0.
            if (bit1 && !bit2)
                value = 2;

            // The index lookup comes after the value is computed but still before the payload is
            // built.
            inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_FORCE_OPERATION_1.ToString());

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, value });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes the automatic sun protection flag to the ACTIVATION_AUTOMATIC input as 1 or 0.
        /// </summary>
        public bool SetAutomaticSunProtection(ushort channelIndex, bool automaticSunProtection)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_ACTIVATION_AUTOMATIC.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_ACTIVATION_AUTOMATIC.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, automaticSunProtection ? (byte)1 : (byte)0 });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes the flag to the AUTOMATIC_DISABLE input as 1 or 0.
        /// </summary>
        public bool SetAutomaticControlBlocked(ushort channelIndex, bool automaticControlBlocked)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_AUTOMATIC_DISABLE.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_AUTOMATIC_DISABLE.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, automaticControlBlocked ? (byte)1 : (byte)0 });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes the flag to the DIRECT_MODE_DISABLE input as 1 or 0.
        /// </summary>
        public bool SetDirectControlBlocked(ushort channelIndex, bool directControlBlocked)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_DIRECT_MODE_DISABLE.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_DIRECT_MODE_DISABLE.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, directControlBlocked ? (byte)1 : (byte)0 });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes the sun flag to the SUN input as 1 or 0.
        /// </summary>
        public bool SetSun(ushort channelIndex, bool sun)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SUN.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SUN.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, sun ? (byte)1 : (byte)0 });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes heightPosition unchanged to the SUN_HEIGHT input, with no range check here.
        /// </summary>
        public bool SetHeightForSun(ushort channelIndex, byte heightPosition)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SUN_HEIGHT.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SUN_HEIGHT.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, heightPosition });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }

        /// <summary>
        /// Writes slatPosition unchanged to the SUN_SLAT input, with no range check here.
        /// </summary>
        public bool SetSlatForSun(ushort channelIndex, byte slatPosition)
        {
            bool isEnabled = DependencyChecker.IsInputEnabled(channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SUN_SLAT.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20);

            byte inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ShutterInputHandle.AL_SAHSHUTTER_CHANNEL_SUN_SLAT.ToString());
            byte numberOfValues = 1;

            byte[] inputPayload = RequestUtils.BuildRequestPayload(134, 5, channelIndex, new byte[] { inputIndex, numberOfValues, slatPosition });
            var operation = Builder.InvokeFunctionProperty((byte)ComProtocolFunction.DataWrite, 0, inputPayload).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.DeviceFunctionExecute, channelIndex, inputIndex));

            CommunicationController.Schedule(operation, Priority.UserOperation, ExecutionMode.Single);

            return isEnabled;
        }
        #endregion

        /// <summary>
        /// Parameter names this service declares as needed: three per scene for scenes 1 to 16
        /// (use, assigned number, delay), then operation mode, travel, slat, sun, weather,
        /// forced-operation, priority and mode-switch settings. GetAllShutterParametersOperation
        /// builds its read operations through the base method from these names, so a name missing
        /// here is not requested for the channel.
        /// </summary>
        public override IEnumerable<string> GetNeddedParameters()
        {
            return new List<string>()
            {
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_1", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_1", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_1",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_2", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_2", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_2",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_3", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_3", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_3",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_4", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_4", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_4",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_5", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_5", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_5",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_6", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_6", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_6",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_7", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_7", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_7",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_8", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_8", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_8",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_9", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_9", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_9",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_10", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_10", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_10",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_11", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_11", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_11",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_12", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_12", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_12",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_13", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_13", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_13",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_14", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_14", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_14",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_15", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_15", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_15",
                "PID_SAHSHUTTER_CHANNEL_USE_SCENE_16", "PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_16", "PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_16",
                "PID_SAHSHUTTER_CHANNEL_OPERATION_MODE", "PID_SAHSHUTTER_CHANNEL_SCENES_ACTIVATED", "PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_1",
                "PID_SAHSHUTTER_CHANNEL_TRAVEL_TIME_UP", "PID_SAHSHUTTER_CHANNEL_TRAVEL_TIME_DOWN", "PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_2",
                "PID_SAHSHUTTER_CHANNEL_DET_TRAVEL_TIME_SLAT", "PID_SAHSHUTTER_CHANNEL_DUR_OF_SLAT_ADJUSMENT", "PID_SAHSHUTTER_CHANNEL_NUMR_OF_SLAT_TURNS",
                "PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_4", "PID_SAHSHUTTER_CHANNEL_POS_SUN_1", "PID_SAHSHUTTER_CHANNEL_POS_HEIGHT_SUN_1",
                "PID_SAHSHUTTER_CHANNEL_POS_SLAT_SUN_1", "PID_SAHSHUTTER_CHANNEL_POS_HEIGHT_SUN_0", "PID_SAHSHUTTER_CHANNEL_POS_SLAT_SUN_0",
                "PID_SAHSHUTTER_CHANNEL_LOGIC_IF_ACTIV", "PID_SAHSHUTTER_CHANNEL_SUN_PROTECTION_ACTIVE", "PID_SAHSHUTTER_CHANNEL_POS_SUN_0",
                "PID_SAHSHUTTER_CHANNEL_REDUCE_DRIVE_RANGE", "PID_SAHSHUTTER_CHANNEL_WEATHER_ALARM_ACTIVE", "PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_3",
                "PID_SAHSHUTTER_CHANNEL_ENABLE_FORCED_OP", "PID_SAHSHUTTER_CHANNEL_ENABLE_WIND_1", "PID_SAHSHUTTER_CHANNEL_ENABLE_WIND_2",
                "PID_SAHSHUTTER_CHANNEL_ENABLE_WIND_3", "PID_SAHSHUTTER_CHANNEL_POS_BLOCKING", "PID_SAHSHUTTER_CHANNEL_PRIO_ORDER",
                "PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_6", "PID_SAHSHUTTER_CHANNEL_SCENE_SUN_0", "PID_SAHSHUTTER_CHANNEL_SCENE_SUN_1",
                "PID_SAHSHUTTER_CHANNEL_DUR_OF_TOTAL_SLAT_ADJUST", "PID_SAHSHUTTER_CHANNEL_ENABLE_OBJECTS_POSS", "PID_SAHSHUTTER_CHANNEL_ENABLE_OBJECT_REFERENCE_TRAVEL",
                "PID_SAHSHUTTER_CHANNEL_SWITCH_TO_AUTOMATIC_MODE", "PID_SAHSHUTTER_CHANNEL_SWITCH_TO_DIRECT_MODE"
            };
            
        }
        #endregion
    }
}
