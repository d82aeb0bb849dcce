/*
 * Turns calls about the switching channels of one device into scheduled device operations, and
 * caches each channel's parameter set once it has been read. Every call looks up the switching
 * function through SwitchingChannelFunction, builds a payload with RequestUtils, wraps it in an
 * operation from Builder and hands it to CommunicationController.Schedule. Reads come in two
 * kinds. The ReadAll* methods fetch one value for all channels and report it through the matching
 * event. The Get* methods fetch one channel and deliver the raw bytes to a callback. Most writes
 * first ask DependencyChecker whether the channel's input is enabled, return false without sending
 * if it is not, and return true once the write is queued. GetSwitchingChannelParameters fills the
 * _switchings cache from the base class's ReadAllChannelParameters, and Clear empties both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Model;
using Extension.Elvotix.Model.Shutter;
using Extension.Elvotix.Xml.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.PropertiesGenerator;

namespace Extension.Elvotix.Communication.Services
{
    public class SwitchingService : BaseService, ISwitchingService, IService
    {
        /// <summary>
        /// Identifies the switching function in the device description. It is converted to a hex
        /// string on every use, because description Function ids and payload lookups are matched as
        /// strings.
        /// </summary>
        private const ushort SwitchingChannelFunction = 0xE001;

        /// <summary>
        /// Per-channel cache filled lazily by GetSwitchingChannelParameters. Entries stay until
        /// Clear replaces the list, even if ReadAllChannelParameters changes in between.
        /// </summary>
        private List<Switching> _switchings;
        /// <summary>
        /// Must be set before any write that checks input dependencies; those methods dereference
        /// it without a null check. SetDurationStaircaseLighting and SetLoadShedding do not use it.
        /// </summary>
        public ISahDependencyChecker DependencyChecker { get; set; }
        /// <summary>
        /// Raised through ReadAllStatesFromChannel with one byte per channel. The byte-typed events
        /// pair with a bulk read whose value size is 1, and the byte[]-typed ones with size 4.
        /// </summary>
        public event EventHandler<CommunicationEvent<byte>> ReadAllSwitchingStatusEvent;
        public event EventHandler<CommunicationEvent<byte[]>> ReadAllSwitchingStatesEvent;
        public event EventHandler<CommunicationEvent<byte[]>> ReadAllPriorityStatesEvent;
        public event EventHandler<CommunicationEvent<byte>> ReadAllStatusesOfOperationEvent;
        public event EventHandler<CommunicationEvent<byte>> ReadAllLoadSheddingStagesEvent;
        public event EventHandler<CommunicationEvent<byte>> ReadAllTimeFunctionEnabledEvent;

        /// <summary>
        /// Hands every collaborator to BaseService, which exposes them as Session, Builder,
        /// CommunicationController and DeviceDescriptionProvider for the methods below.
        /// </summary>
        public SwitchingService(ICommunicationController communicationController,
          Extension.Elvotix.Communication.Requests.ISession session,
          Extension.Elvotix.Communication.Requests.IOperationCreator operationCreator,
          IDeviceDescriptionProvider deviceDescriptionProvider,
          IFramesService framesService)
          : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
            // Starts with an empty cache, so the first GetSwitchingChannelParameters call for each
            // channel builds its entry.
            _switchings = new List<Switching>();
        }

        /// <summary>
        /// Returns the cached Switching for a channel, or builds one from the batches already read
        /// into ReadAllChannelParameters. Those batches have to be read first, for example through
        /// the operations from GetAllSwitchingParametersOperation; otherwise this throws.
        /// </summary>
        public Switching GetSwitchingChannelParameters(ushort channel)
        {
            // Channel indexes are compared exactly, and the first cached match is used.
            var switching = _switchings.FirstOrDefault(x => x.ChannelIndex == channel);

            if (switching == null)
            {
                // This projection is only used to test whether any batch exists for the channel.
                // The Switching itself is built from the full batch objects further down.
                var data = ReadAllChannelParameters.Where(x => x.ChannelIndex == channel)
                    .OrderBy(x => x.BatchIndex)
                    .Select(x => x.Data)
                    .ToList();

                // No batches for the channel means the parameters were never read or were cleared,
                // so the call fails instead of caching an empty Switching.
                if (!data.Any())
                    throw new ArgumentNullException(string.Format("There are no switching parameters for {0}.", channel));

                // First throws InvalidOperationException if the loaded device description has no
                // function with this id, and then nothing is cached.
                var switchingFunction = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(SwitchingChannelFunction));

                // Batches are sorted by BatchIndex so Switching gets them in order. For example,
                // batches read as 2, 0, 1 are passed as 0, 1, 2.
                switching = new Switching(ReadAllChannelParameters.Where(x => x.ChannelIndex == channel)
                    .OrderBy(x => x.BatchIndex)
                    .ToList(), switchingFunction);

                // Cached only after a successful build, so a failed lookup is retried on the next
                // call.
                _switchings.Add(switching);
            }

            return switching;
        }

        /// <summary>
        /// Produces the read operations for one channel of the switching function. Their results
        /// end up in ReadAllChannelParameters, which GetSwitchingChannelParameters later consumes.
        /// </summary>
        public IEnumerable<IOperationRequest> GetAllSwitchingParametersOperation(ushort channel)
        {
            return GetAllNeeddedParametersOperations(channel, HexUtils.ConvertToHexString(SwitchingChannelFunction));
        }

        /// <summary>
        /// Resets both levels of state together. A stale Switching can then never outlive the
        /// batches it was built from.
        /// </summary>
        public override void Clear()
        {
            _switchings = new List<Switching>();
            // ReadAllChannelParameters belongs to the base class. Emptying it makes
            // GetSwitchingChannelParameters throw for every channel until the parameters are read
            // again.
            ReadAllChannelParameters.Clear();
        }

        /// <summary>
        /// Bulk read of one value per switching channel. The result is reported through
        /// ReadAllSwitchingStatusEvent, not returned.
        /// </summary>
        public void ReadAllSwitchingStatus()
        {
            // The two numbers select the value within the switching function (3) and its size in
            // bytes (1). The same 3 is the op byte that GetSwitchingStatus uses for a single
            // channel.
            var payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(SwitchingChannelFunction), 3, 1);

            // The string names the operation. The type argument byte matches the 1-byte size
            // requested above.
            ReadAllStatesFromChannel<byte>(payload, "ReadAllSwitchingStatus", ReadAllSwitchingStatusEvent, 1, 0);
        }

        public void ReadName(ushort channelIndex)
        {
        }

        /// <summary>
        /// Single-channel counterpart of ReadAllSwitchingStatus. The raw response bytes go to
        /// responseAction, and nothing is parsed here.
        /// </summary>
        public void GetSwitchingStatus(ushort channelIndex, Action<byte[]> responseAction)
        {
            // Opens a read on the session before the operation is built. Every Get* method below
            // does the same before scheduling.
            Session.BeginRead(20U);
            byte op = 3;
            byte prop = 3;
            // The channel index and the [op, prop] pair are packed into the request. op picks the
            // value, and prop is 3 for the 1-byte values and 6 for the 4-byte ones in this class.
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            // responseAction is passed into the invocation so the response reaches the caller. The
            // operation name is built from Command.Call, the channel and op, so reads of different
            // values on one channel get distinct names.
            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            // Reads are queued at COMFORT priority in READ_ASYNC mode, while writes below use
            // COMMAND and WRITE_SORTED.
            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Bulk read of a 4-byte value (index 11) per channel. Each channel's bytes arrive as a
        /// byte[] through ReadAllSwitchingStatesEvent.
        /// </summary>
        public void ReadAllSwitchingStates()
        {
            var payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(SwitchingChannelFunction), 11, 4);

            // Size 4 here, together with the byte[] type argument, differs from the 1-byte reads,
            // which pass 1 and 0 instead of 4 and 4.
            ReadAllStatesFromChannel<byte[]>(payload, "ReadAllSwitchingStates", ReadAllSwitchingStatesEvent, 4, 4);
        }

        /// <summary>
        /// Single-channel read of the same value as ReadAllSwitchingStates (op 11). prop 6 goes
        /// with the 4-byte size.
        /// </summary>
        public void GetSwitchStates(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 11;
            byte prop = 6;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Same shape as ReadAllSwitchingStates, but for value index 12, reported through
        /// ReadAllPriorityStatesEvent.
        /// </summary>
        public void ReadAllPriorityStates()
        {
            var payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(SwitchingChannelFunction), 12, 4);

            ReadAllStatesFromChannel<byte[]>(payload, "ReadAllPriorityStates", ReadAllPriorityStatesEvent, 4, 4);
        }

        /// <summary>
        /// Single-channel read matching ReadAllPriorityStates (op 12, prop 6). The bytes are
        /// delivered unparsed to responseAction.
        /// </summary>
        public void GetSwitchPriorities(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 12;
            byte prop = 6;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Bulk read of value index 1 with 1 byte per channel, reported through
        /// ReadAllStatusesOfOperationEvent.
        /// </summary>
        public void ReadSwitchingAllStatusesOfOperation()
        {
            var payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(SwitchingChannelFunction), 1, 1);

            ReadAllStatesFromChannel<byte>(payload, "ReadSwitchingAllStatusesOfOperation", ReadAllStatusesOfOperationEvent, 1, 0);
        }

        /// <summary>
        /// Single-channel read matching ReadSwitchingAllStatusesOfOperation (op 1, prop 3).
        /// </summary>
        public void GetStatusOfOperation(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 1;
            byte prop = 3;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Bulk read of value index 8 with 1 byte per channel, reported through
        /// ReadAllLoadSheddingStagesEvent.
        /// </summary>
        public void ReadAllLoadSheddingStages()
        {
            var payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(SwitchingChannelFunction), 8, 1);

            ReadAllStatesFromChannel<byte>(payload, "ReadAllLoadSheddingStages", ReadAllLoadSheddingStagesEvent, 1, 0);
        }

        /// <summary>
        /// Single-channel read matching ReadAllLoadSheddingStages (op 8, prop 3).
        /// </summary>
        public void GetLoadSheddingStage(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 8;
            byte prop = 3;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Bulk read of value index 7 with 1 byte per channel, reported through
        /// ReadAllTimeFunctionEnabledEvent.
        /// </summary>
        public void ReadAllTimeFunctionEnabled()
        {
            var payload = RequestUtils.GetChannelAndIndexesPayload(DeviceDescriptionProvider, HexUtils.ConvertToHexString(SwitchingChannelFunction), 7, 1);

            ReadAllStatesFromChannel<byte>(payload, "ReadAllTimeFunctionEnabled", ReadAllTimeFunctionEnabledEvent, 1, 0);
        }

        /// <summary>
        /// Single-channel read matching ReadAllTimeFunctionEnabled (op 7, prop 3).
        /// </summary>
        public void GetTimeFunctionEnabled(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 7;
            byte prop = 3;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Builds exactly the same request as GetStatusOfOperation (op 1, prop 3), so both
        /// callbacks receive the same kind of response.
        /// </summary>
        public void GetAlarmStatusesState(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 1;
            byte prop = 3;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Single-channel read of op 4 with prop 4. No bulk ReadAll method exists for this value.
        /// </summary>
        public void GetStaircaseLightingTime(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 4;
            byte prop = 4;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Single-channel read of op 5 with prop 4. Only the raw bytes are returned through
        /// responseAction.
        /// </summary>
        public void GetScenesAssignedValue(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 5;
            byte prop = 4;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Single-channel read of op 2 with prop 3. Any interpretation of the bytes is left to the
        /// callback.
        /// </summary>
        public void GetTimeFunctionValues(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20U);
            byte op = 2;
            byte prop = 3;
            var props = RequestUtils.BuildRequestPayload((byte)1, (byte)4, channelIndex, new[] { op, prop });

            var opResult = Builder.InvokeFunctionProperty(0xe3, 0, props, responseAction, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Call, channelIndex, op),
                null,
                null
                );

            CommunicationController.Schedule(opResult, Priority.COMFORT, ExecutionMode.READ_ASYNC);
        }

        /// <summary>
        /// Writes a 0 or 1 to the channel's disable-time-function input. Returns false without
        /// sending anything when the dependency checker reports the input as not enabled. True
        /// means the write was queued, not that the device applied it.
        /// </summary>
        public bool DisableTimeFunction(ushort channelIndex, bool disable)
        {
            // The same handle string is used for the check and for the object index lookup, so
            // both refer to the same input.
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_DISABLE_TIME_FUNCTION.ToString());

            // Returning before BeginWrite means a refused call leaves no write open on the
            // session.
            if (!isEnabled)
                return isEnabled;

            // Opens a write on the session before the operation is built. Every write below
            // follows the same order.
            Session.BeginWrite(20U);
            // Resolves which object index the input has on this channel from the device
            // description. That index goes into the payload and into the operation name.
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_DISABLE_TIME_FUNCTION.ToString());
            byte one = 1;
            byte disableInt = disable ? (byte)1 : (byte)0;
            // The value array is object index, value length, then value bytes. The second argument
            // is 5 for this 3-byte array and 6 for the 4-byte array in
            // SetDurationStaircaseLighting.
            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, disableInt });
            // A null callback means no response is handed back for writes. The name uses
            // Command.Write with the object index, so writes to different inputs get different
            // names.
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));
            // WRITE_SORTED at COMMAND priority, the same for every write in this class.
            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            // Always true at this point, because the false case returned earlier.
            return isEnabled;
        }

        /// <summary>
        /// Same write sequence as DisableTimeFunction, aimed at the staircase-disable input, with
        /// disable encoded as 1 and enable as 0.
        /// </summary>
        public bool DisableStaircase(ushort channelIndex, bool disable)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_STAIRCASE_DISABLE.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_STAIRCASE_DISABLE.ToString());
            byte one = 1;
            byte disableInt = disable ? (byte)1 : (byte)0;
            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, disableInt });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));

            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Writes 1 for permamentOn and 0 otherwise to the staircase-on input, after the same
        /// dependency check.
        /// </summary>
        public bool SetStaircaseLightingPermamentOn(ushort channelIndex, bool permamentOn)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_STAIRCASE_ON.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_STAIRCASE_ON.ToString());

            byte one = 1;
            byte inputValue = permamentOn ? (byte)1 : (byte)0;

            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));

            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Despite its name, this writes to the same switching input as SetSwitchingStatus, so both
        /// methods send an identical payload for the same channel and value.
        /// </summary>
        public bool SetStaircaseLighting(ushort channelIndex, bool permamentOn)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SWITCHING.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SWITCHING.ToString());

            byte one = 1;
            byte inputValue = permamentOn ? (byte)1 : (byte)0;

            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));

            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Writes a 2-byte duration with no dependency check and no return value. The write is
        /// therefore queued whenever the input index can be resolved.
        /// </summary>
        public void SetDurationStaircaseLighting(ushort channelIndex, ushort totalSeconds)
        {
            // The session write is opened even though no dependency check precedes it here.
            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_STAIRCASE_DURATION.ToString());

            byte two = 2;
            // totalSeconds is split into two bytes, which are sent in the order GetBytes returns
            // them. The full ushort range of 0 to 65535 fits.
            var durantionValue = RequestUtils.GetBytes(totalSeconds);

            // The length byte is 2 because two value bytes follow, and the second argument rises
            // to 6 for the longer array.
            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)6, channelIndex, new[] { objectIndex, two, durantionValue[0], durantionValue[1] });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));

            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);
        }

        /// <summary>
        /// Recalls a scene through the 8-bit scene input. Callers use 1-based scene numbers, and
        /// the value sent is one less.
        /// </summary>
        public bool RecallScene(ushort channelIndex, byte sceneNumber)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SCENE_8_BIT.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SCENE_8_BIT.ToString());
            // Examples: scene 1 sends 0 and scene 16 sends 15. Scene 0 wraps to 255 under C#'s
            // default unchecked arithmetic.
            var inputValue = (byte)(sceneNumber - 1); //scenenumber (0)1 = recall + 0

            byte one = 1;

            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));

            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Stores the current state as a scene through the same 8-bit scene input that RecallScene
        /// uses. Only the value differs: it is offset by 128.
        /// </summary>
        public bool StoreScene(ushort channelIndex, byte sceneNumber)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SCENE_8_BIT.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SCENE_8_BIT.ToString());

            // Scene 1 becomes 1 + 128 - 1 = 128 and scene 16 becomes 143, so a stored scene sets
            // the top bit that recall values for scenes 1 to 128 leave clear. Numbers above 128
            // wrap: 200 gives 327, which becomes 71.
            var inputValue = (byte)(sceneNumber + 128 - 1);

            byte one = 1;

            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));

            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Writes the stage byte unchanged, with no dependency check and no range check, so any
        /// byte value is sent.
        /// </summary>
        public void SetLoadShedding(ushort channelIndex, byte loadSheddingStage)
        {
            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_LOAD_SHEDDING_STAGE.ToString());
            byte one = 1;
            // The stage passes straight through as the single value byte after the length byte 1.
            byte stageValue = loadSheddingStage;
            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, stageValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));
            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);
        }

        /// <summary>
        /// Writes the 1-bit forced-operation input. The mode decides whether "forced" is encoded as
        /// 0 or as 1. Returns false at once for Deactivated, before the dependency checker is
        /// consulted.
        /// </summary>
        public bool Set1BitForcedOperation(ushort channelIndex, bool isForcedOperation, ForcedOperationMode forcedOperationMode)
        {
            // A deactivated mode never reaches the session or the scheduler.
            if (forcedOperationMode == ForcedOperationMode.Deactivated)
                return false;

            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_FORCE_OPERATION.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_FORCE_OPERATION.ToString());

            byte one = 1;
            // Stays 0 for any mode that neither branch below matches.
            byte inputValue = 0;

            // Inverted polarity: forced sends 0 and not forced sends 1.
            if (forcedOperationMode == ForcedOperationMode.Activated1Bit0Active)
            {
                inputValue = isForcedOperation ? (byte)0 : (byte)1;
            }

            // Direct polarity: forced sends 1 and not forced sends 0.
            if (forcedOperationMode == ForcedOperationMode.Activated1Bit1Active)
            {
                inputValue = isForcedOperation ? (byte)1 : (byte)0;
            }

            var inputs = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, inputs, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));
            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Writes a 2-bit value to the second forced-operation input. It is built from bit1 and
        /// bit2, and bit1 acts as the high bit.
        /// </summary>
        public bool Set2BitForcedOperation(ushort channelIndex, bool bit1, bool bit2, ForcedOperationMode forcedOperationMode)
        {
            // As with the 1-bit variant, Deactivated returns false before any check or write.
            if (forcedOperationMode == ForcedOperationMode.Deactivated)
                return false;

            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_FORCE_OPERATION_1.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            byte one = 1;
            byte inputValue = 0x00;
            // Both bits set gives 0x03.
            if (bit1 && bit2)
                inputValue = 0x03;

            // bit1 alone gives 0x02. bit2 alone matches neither case and leaves 0x00, the same as
            // both bits clear.
            if (bit1 && !bit2)
                inputValue = 0x02;

            // The index is looked up after the value is computed. The two steps are independent,
            // so their order has no effect.
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_FORCE_OPERATION_1.ToString());

            var inputs = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, inputs, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));
            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Writes 1 to block and 0 to unblock the channel's blocking input, after the dependency
        /// check.
        /// </summary>
        public bool SetBlock(ushort channelIndex, bool block)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_BLOCKING.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider,channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_BLOCKING.ToString());
            byte one = 1;
            // The value is encoded inline here, while the other methods use a local variable. The
            // payload layout is the same.
            var inputs = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, block ? (byte)1 : (byte)0 });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, inputs, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));
            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Writes 1 to start and 0 to stop blinking on the channel's blinking input, after the
        /// dependency check.
        /// </summary>
        public bool ToggleBlinking(ushort channelIndex, bool blinking)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_BLINKING.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_BLINKING.ToString());
            byte one = 1;
            var inputValue = blinking ? (byte)1 : (byte)0;

            var inputs = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, inputs, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));
            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Switches the channel on with 1 and off with 0 through the switching input.
        /// SetStaircaseLighting writes to the same input.
        /// </summary>
        public bool SetSwitchingStatus(ushort channelIndex, bool switchOn)
        {
            var isEnabled = DependencyChecker.IsInputEnabled(channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SWITCHING.ToString());

            if (!isEnabled)
                return isEnabled;

            Session.BeginWrite(20U);            
            var objectIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SwitchingInputHandle.AL_SAHSWITCH_CHANNEL_SWITCHING.ToString());
            byte one = 1;
            var inputValue = switchOn ? (byte)1 : (byte)0;
            var payload = RequestUtils.BuildRequestPayload((byte)134, (byte)5, channelIndex, new[] { objectIndex, one, inputValue });
            var operation = Builder.InvokeFunctionProperty(0xda, 0, payload, null, 0).BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.Write, channelIndex, objectIndex));
            CommunicationController.Schedule(operation, Priority.COMMAND, ExecutionMode.WRITE_SORTED);

            return isEnabled;
        }

        /// <summary>
        /// Names the parameter ids that this service needs for a switching channel.
        /// </summary>
        public override IEnumerable<string> GetNeddedParameters()
        {
            // A new list is returned on every call, so callers may modify it without affecting
            // later calls. The order of the names is kept as written.
            return new List<string>
            {
                "PID_SAHSWITCH_CHANNEL_NUMR_OF_PULSES",
                "PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_4",
                "PID_SAHSWITCH_CHANNEL_SWITCHING_DELAY_OFF",
                "PID_SAHSWITCH_CHANNEL_SWITCHING_DELAY_ON",
                "PID_SAHSWITCH_CHANNEL_NUMR_OFWARNINGS",
                "PID_SAHSWITCH_CHANNEL_WARNING_TIME",
                "PID_SAHSWITCH_CHANNEL_RETRIGGER_STAIRCASE_OPTIONS",
                "PID_SAHSWITCH_CHANNEL_TIME_STAIRCASE",
                "PID_SAHSWITCH_CHANNEL_TIME_FUNCTION",
                "PID_SAHSWITCH_CHANNEL_USE_TEMPLATE",
                "PID_SAHSWITCH_CHANNEL_OUTPUT_BEHAVIOUR",
                "PID_SAHSWITCH_CHANNEL_LOGIC_IF_ACTIV",
                "PID_SAHSWITCH_CHANNEL_OBJECT_VALUE",
                "PID_SAHSWITCH_CHANNEL_SECURITY_ACTIVE",
                "PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_1",
                "PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_2",
                "PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_5",
                "PID_SAHSWITCH_CHANNEL_LOAD_SHEDDING",
                "PID_SAHSWITCH_CHANNEL_ENABLE_FORCED_OPERATION",
                "PID_SAHSWITCH_CHANNEL_ACTION_BLOCKING",
                "PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_LS",
                "PID_SAHSWITCH_CHANNEL_CHANGE_VIA_GO",
                "PID_SAHSWITCH_CHANNEL_DISABLE_DELAY_FUNCTION",
                "PID_SAHSWITCH_CHANNEL_CHANGE_STAIRCASE_TIME",
                "PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_3",
                "PID_SAHSWITCH_CHANNEL_DISABLE_STAIRCASE_FUNCTION",
                "PID_SAHSWITCH_CHANNEL_BLINKING_TIME_ON",
                "PID_SAHSWITCH_CHANNEL_BLINKING_TIME_OFF",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_1",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_1",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_1",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_2",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_2",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_2",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_3",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_3",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_3",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_4",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_4",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_4",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_5",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_5",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_5",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_6",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_6",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_6",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_7",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_7",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_7",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_8",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_8",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_8",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_9",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_9",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_9",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_10",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_10",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_10",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_11",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_11",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_11",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_12",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_12",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_12",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_13",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_13",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_13",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_14",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_14",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_14",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_15",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_15",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_15",
                "PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_16",
                "PID_SAHSWITCH_CHANNEL_SCENE_DELAY_16",
                "PID_SAHSWITCH_CHANNEL_SCENE_POSITION_16",
                "PID_SAHSWITCH_CHANNEL_SCENES_ACTIVATED",
                "PID_SAHSWITCH_CHANNEL_CHANGE_VIA_MIREREN",
                "PID_SAHSWITCH_CHANNEL_CHANGE_STAIRCASE_TIME_MIREREN",
                "PID_SAHSWITCH_CHANNEL_BLINKING_ACTIV",
                "PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_6",
                "PID_SAHSWITCH_CHANNEL_ACTION_PRIORITY_1",
                "PID_SAHSWITCH_CHANNEL_ACTION_PRIORITY_2",
                "PID_SAHSWITCH_CHANNEL_ACTION_PRIORITY_3",
            };
        }

        /// <summary>
        /// Explicit interface implementation that forwards IService.IsSimulatedDevice to the base
        /// class, so callers holding an IService reach the base behaviour.
        /// </summary>
        bool IService.IsSimulatedDevice() => base.IsSimulatedDevice();
    }
}
