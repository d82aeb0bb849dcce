/*
 * Builds and schedules device operations for the logic function identified by
 * FunctionHandle.FID_SAHLOGIC, across numbered channels, and caches what has been read back. Reads
 * come in two batches. GetAllSahLogicParametersOperation produces the per-channel parameter reads
 * and records how many there are. GetAllNecessarySahLogicParametersOperation produces a read whose
 * response callback fills the necessary-logic list. GetSahLogicParameters and HasAllParameters
 * both depend on that recorded count, so the operation list should be built first. Every setter
 * resolves an index from the device description, packs channel, index, a width byte and the value
 * into a payload, wraps it through Builder and OperationNameCreator, and hands it to
 * CommunicationController.Schedule; the getters do the same with a response callback.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Xml.Interfaces;
using Extension.Elvotix.Description.Models;


namespace Extension.Elvotix.Communication.Services
{
    /// <summary>
    /// Holds three pieces of mutable state on top of BaseService: the per-channel SahLogic cache,
    /// the necessary-logic entries filled by a response callback, and the operation count that
    /// HasAllParameters compares against. Only Clear replaces the two lists. No method here resets
    /// the count.
    /// </summary>
    public class SahLogicService : BaseService, ISahLogicService,IService
    {
        /// <summary>
        /// Cache of SahLogic models keyed by ChannelIndex. It holds at most one per channel while
        /// entries are added only through GetSahLogicParameters, which looks a channel up before it
        /// adds one.
        /// </summary>
        private List<Model.SahLogic> _sahLogics;
        /// <summary>
        /// Filled by the response callback built in GetAllNecessarySahLogicParametersOperation, one
        /// entry per channel triple. GetAllNecessarySahLogicParameters hands out this same list
        /// instance.
        /// </summary>
        private List<NecessarySahLogic> _necessarySahLogics;
        private readonly ISahBackgroundParameterReaderService _backgroundParameterReaderService;
        /// <summary>
        /// Set from outside after construction and never assigned in this class. The SetInput
        /// methods and the ChangeThreshold...InputValue methods dereference it before anything
        /// else, so it must be set before any of them runs, or a NullReferenceException is thrown.
        /// </summary>
        public ISahDependencyChecker DependencyChecker { set; get; }
        /// <summary>
        /// Number of read operations last produced by GetAllSahLogicParametersOperation. One value
        /// serves all channels, so a call for another channel overwrites it. It starts at 0, is
        /// passed into each new SahLogic and is the target count in HasAllParameters.
        /// </summary>
        private int _operationsPerChannel = 0;

        /// <summary>
        /// Passes the shared communication dependencies to BaseService and starts with empty
        /// caches. DependencyChecker is not a constructor argument and has to be assigned
        /// separately before any checked write.
        /// </summary>
        public SahLogicService(ICommunicationController communicationController, ISession session, 
            IOperationCreator operationCreator, IDeviceDescriptionProvider deviceDescriptionProvider, IFramesService framesService, ISahBackgroundParameterReaderService backgroundParameterReaderService) : 
            base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
            _sahLogics = new List<Model.SahLogic>();
            _necessarySahLogics = new List<NecessarySahLogic>();
            _backgroundParameterReaderService = backgroundParameterReaderService;
        }

        /// <summary>
        /// Yields one SahLogic per distinct ChannelIndex found in ReadAllChannelParameters,
        /// creating and caching any model not seen before. Because it is an iterator, nothing runs
        /// until the result is enumerated, and the grouping is redone on each enumeration. Models
        /// created during enumeration take whatever _operationsPerChannel holds at that moment.
        /// </summary>
        public IEnumerable<Model.SahLogic> GetAllSahLogicParameters()
        {
            // GroupBy keeps groups in order of first appearance, and only the keys are used here.
            // Example: recorded reads for channels 3, 1, 3 form two groups, so the models for
            // channel 3 and then channel 1 are yielded.
            var groupedAllChannelParametersArgs = ReadAllChannelParameters.GroupBy(x => x.ChannelIndex);
            foreach (var channelParametersArgs in groupedAllChannelParametersArgs)
            {
                yield return GetSahLogicParameters(channelParametersArgs.Key);
            }
        }



        /// <summary>
        /// Returns the live list, not a copy, so callers see entries the response callback adds
        /// later. After Clear the returned reference still points at the old list, because Clear
        /// assigns a new one.
        /// </summary>
        public IEnumerable<NecessarySahLogic> GetAllNecessarySahLogicParameters()
        {
            return _necessarySahLogics;
        }

        /// <summary>
        /// Returns the cached model for channelIndex, or creates and caches one. Repeated calls for
        /// the same channel return the same instance until Clear runs.
        /// </summary>
        public Model.SahLogic GetSahLogicParameters(ushort channelIndex)
        {
            var sahLogic = _sahLogics.FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (sahLogic == null)
            {
                // The function is found by comparing each description Id with the hex-string form
                // of FID_SAHLOGIC. First throws InvalidOperationException when the description has
                // no such function, and then nothing is added to the cache.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(FunctionHandle.FID_SAHLOGIC));
                // The model receives _operationsPerChannel by value as it stands now. If
                // GetAllSahLogicParametersOperation has not run yet, this is 0, and a later change
                // to the field does not reach models already created.
                sahLogic = new Model.SahLogic(this, function, channelIndex, _operationsPerChannel);
                _sahLogics.Add(sahLogic);
            }
            return sahLogic;
        }

        /// <summary>
        /// Asks the base class for the read operations of every needed parameter of this function
        /// on channelIndex. The count is stored for HasAllParameters and for models created
        /// afterwards.
        /// </summary>
        public IEnumerable<IOperationRequest> GetAllSahLogicParametersOperation(ushort channelIndex)
        {
            IEnumerable<IOperationRequest> operations = GetAllNeeddedParametersOperations(channelIndex, HexUtils.ConvertToHexString(FunctionHandle.FID_SAHLOGIC));
            // Count() walks the sequence to get its length, and the same sequence object is
            // returned to the caller. Calling this for channel A and then channel B leaves channel
            // B's count in the shared field.
            _operationsPerChannel = operations.Count();
            return operations;
        }

        /// <summary>
        /// Builds the read of PID_SAHLOGIC_FUNCTION_LOGIC over all channels in one payload from
        /// RequestUtils. The callback passed in appends to _necessarySahLogics, so each response it
        /// processes adds entries until Clear replaces the list. ToList materialises the base
        /// result once, so the caller gets a fixed list of operations.
        /// </summary>
        public IEnumerable<IOperationRequest> GetAllNecessarySahLogicParametersOperation()
        {
            List<byte> payload = RequestUtils.GetChannelAndIndexesPayloadForParameterFL(DeviceDescriptionProvider, HexUtils.ConvertToHexString(FunctionHandle.FID_SAHLOGIC), 0x01, 0x01);
            List<IOperationRequest> operations = GetAllParametersOperationsForChannels(payload, "Get.All.PID_SAHLOGIC_FUNCTION_LOGIC", (part, data, channelAndIndexes) =>
            {
                // The first four bytes of the response data are dropped before values are read.
                // The reassignment only replaces the callback's local reference and leaves the
                // caller's array untouched.
                data = data.Skip(4).ToArray();
                // Walks the channel-and-index array in steps of three and uses only the first two
                // bytes of each triple. With a 6-byte array, i takes 0 and 3, so two entries are
                // added. The bound Length - 1 also admits a trailing partial triple: with 5 bytes,
                // i reaches 3 and i + 1 = 4 is still in range.
                for (int i = 0; i < channelAndIndexes.Length - 1; i += 3)
                {
                    // Combines the triple's first two bytes with BigEndian.Create and pairs the
                    // result with the current leading data byte. The data must therefore hold at
                    // least one byte per triple after the skipped four, or data[0] throws
                    // IndexOutOfRangeException.
                    _necessarySahLogics.Add(new NecessarySahLogic(BigEndian.Create(channelAndIndexes[i], channelAndIndexes[i + 1]), data[0]));
                    // Moves on to the next data byte. ToArray builds a new array each time, so the
                    // n-th triple is paired with the n-th byte after the four skipped ones.
                    data = data.Skip(1).ToArray();
                }
            }, 0x01).ToList();
            return operations;
        }

        /// <summary>
        /// True when the number of read results recorded for channelIndex equals the count stored
        /// by GetAllSahLogicParametersOperation. Example: with 12 operations, 12 recorded reads
        /// give true and 11 or 13 give false. With the count still 0 and no reads recorded, it also
        /// returns true.
        /// </summary>
        public bool HasAllParameters(ushort channelIndex)
        {
            return ReadAllChannelParameters.Count(x => x.ChannelIndex == channelIndex) == _operationsPerChannel;
        }

        /// <summary>
        /// Replaces both lists with new empty ones and empties the base read results, so the next
        /// GetSahLogicParameters builds fresh models. _operationsPerChannel is left as it was, so
        /// HasAllParameters keeps comparing against the last computed count.
        /// </summary>
        public override void Clear()
        {
            _sahLogics = new List<Model.SahLogic>();
            _necessarySahLogics = new List<NecessarySahLogic>();
            ReadAllChannelParameters.Clear();
        }

        /// <summary>
        /// Sends a request named with Command.CallFunction for the input with fixed id 0x02 on
        /// channelIndex and hands the reply bytes to responseAction. Unlike the setters, the id is
        /// a constant rather than an index looked up in the device description, and no dependency
        /// check is made.
        /// </summary>
        public void GetUpperThreshold(ushort channelIndex, Action<byte[]> responseAction)
        {
            // Every scheduling method in this class first marks the session with 20: reads call
            // BeginRead and writes call BeginWrite.
            Session.BeginRead(20);

            byte inputId = 0x02;
            byte inputSecondPart = 0x06;

            // Five values go into the payload: 0x01, 0x04, the channel, the fixed input id and
            // 0x06. The channel is a ushort, and RequestUtils decides how it is turned into bytes.
            byte[] payload = RequestUtils.BuildRequestPayload(
                0x01,
                0x04,
                channelIndex,
                inputId,
                inputSecondPart
                );

            // Built as an 0xE3 invocation that carries the response callback. The name comes from
            // command, channel and input id, so the upper and lower requests on one channel get
            // distinct names (ids 0x02 and 0x01).
            var operation =
             Builder.
                 InvokeFunctionProperty(0xE3, 0x00, payload, responseAction)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.CallFunction, channelIndex, inputId),
                     null,
                     null
                 );

            // Normal priority with Writable mode, the pairing used by every read in this class.
            // Writes use High with Fastwritable instead.
            CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Writable);
        }

        /// <summary>
        /// Same request as GetUpperThreshold except for the fixed input id 0x01. Changing the
        /// payload layout of one means changing the other to match.
        /// </summary>
        public void GetLowerThreshold(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte inputId = 0x01;
            byte inputSecondPart = 0x06;
            
            byte[] payload = RequestUtils.BuildRequestPayload(
                0x01,
                0x04,
                channelIndex,
                inputId,
                inputSecondPart
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xE3, 0x00, payload, responseAction)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.CallFunction, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Writable);
        }

        /// <summary>
        /// Writes input A as 1 or 0 on channelIndex when DependencyChecker reports that input
        /// enabled. When it is not, returns false and leaves session and scheduler untouched.
        /// Otherwise returns true once Schedule has been called; the flag reflects only the check,
        /// not any device answer.
        /// </summary>
        public bool SetInputA(ushort channelIndex, bool inputA)
        {
            
            // The handle's ToString name is the key for both the dependency check and the index
            // lookup below, so both refer to the same input.
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_LOGIC_A.ToString());
            if (!flag)
                return flag;
            else
            {


                Session.BeginWrite(20);

                // Looks up this input's index on this channel in the device description by handle
                // name. The result is a byte and is used both in the payload and in the operation
                // name.
                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_LOGIC_A.ToString());
                // In every write here the sub-address equals the number of value bytes that
                // follow: 1 for bool and byte values, 2 for 16-bit values, 4 for 32-bit values.
                byte subAddress = (byte)1;
                byte value = inputA ? (byte)1 : (byte)0;

                // Write payload layout: 0x86, a width byte, channel, input id, sub-address, then
                // the value. In this class the width byte is 4 plus the value length: 0x05 with
                // one value byte, 0x06 with two, 0x08 with four.
                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x05,
                    channelIndex,
                    inputId,
                    subAddress,
                    value);

                // An 0xDA invocation with no response callback, named as a WriteProperty for this
                // channel and input id.
                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                // Every write in this class is scheduled with High priority and Fastwritable mode.
                // The flag returned next is always true here, since the false case returned
                // earlier.
                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Same check, lookup and one-byte 1/0 write as SetInputA, keyed on the input B handle in
        /// both places.
        /// </summary>
        public bool SetInputB(ushort channelIndex, bool inputB)
        {
            // Returns false with nothing scheduled when input B is reported disabled for this
            // channel.
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_LOGIC_B.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_LOGIC_B.ToString());
                byte subAddress = (byte)1;
                byte value = inputB ? (byte)1 : (byte)0;

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x05,
                    channelIndex,
                    inputId,
                    subAddress,
                    value);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }
        /// <summary>
        /// Writes the invert setting through the AL_SAHLOGIC_LOGIC_A_1 handle, using the same
        /// checked one-byte 1/0 write as inputs A and B.
        /// </summary>
        public bool SetInputInvert(ushort channelIndex, bool inputinvert)
        {
            // Both the check and the index lookup use the _1 handle, so enabling input A does not
            // by itself enable this write.
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_LOGIC_A_1.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_LOGIC_A_1.ToString());
                byte subAddress = (byte)1;
                byte value = inputinvert ? (byte)1 : (byte)0;

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x05,
                    channelIndex,
                    inputId,
                    subAddress,
                    value);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Threshold 1 carries a raw byte. It is checked against AL_SAHLOGIC_THRESHOLD and sent
        /// unchanged as one value byte with sub-address 1 and width byte 0x05.
        /// </summary>
        public bool ChangeThreshold1InputValue(ushort channelIndex, byte inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD.ToString());
                byte subAddress = (byte)1;

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x05,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValue
                    );

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Writes threshold 1's upper limit as one unchanged byte. The limit setters make no
        /// dependency check and return nothing, so the call is always scheduled.
        /// </summary>
        public void ChangeThreshold1UpperThreshold(ushort channelIndex, byte upperThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT.ToString());
            byte subAddress = (byte)1;

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x05,
                channelIndex,
                inputId,
                subAddress,
                upperThreshold
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower-limit counterpart of ChangeThreshold1UpperThreshold; only the handle looked up
        /// differs.
        /// </summary>
        public void ChangeThreshold1LowerThreshold(ushort channelIndex, byte lowerThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT.ToString());
            byte subAddress = (byte)1;

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x05,
                channelIndex,
                inputId,
                subAddress,
                lowerThreshold
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 2 repeats threshold 1's one-byte layout against the _1 handles. From here on,
        /// the handle suffix is one less than the threshold number: threshold 2 maps to _1 and
        /// threshold 11 to _10.
        /// </summary>
        public bool ChangeThreshold2InputValue(ushort channelIndex, byte inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_1.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_1.ToString());
                byte subAddress = (byte)1;

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x05,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValue
                    );

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 2, one unchanged byte via the UPPERLIMIT_1 handle.
        /// </summary>
        public void ChangeThreshold2UpperThreshold(ushort channelIndex, byte upperThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_1.ToString());
            byte subAddress = (byte)1;

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x05,
                channelIndex,
                inputId,
                subAddress,
                upperThreshold
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 2, one unchanged byte via the LOWERLIMIT_1 handle.
        /// </summary>
        public void ChangeThreshold2LowerThreshold(ushort channelIndex, byte lowerThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_1.ToString());
            byte subAddress = (byte)1;

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x05,
                channelIndex,
                inputId,
                subAddress,
                lowerThreshold
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 3 is 16-bit. RequestUtils.GetBytes splits the ushort, and the two bytes go out
        /// with sub-address 2 and width byte 0x06, with no value conversion.
        /// </summary>
        public bool ChangeThreshold3InputValue(ushort channelIndex, ushort inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_2.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_2.ToString());
                byte subAddress = (byte)2;

                // Bytes are placed in the order GetBytes returns them, index 0 first, so the byte
                // order on the wire is whatever RequestUtils produces.
                byte[] inputValueBytes = RequestUtils.GetBytes(inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x06,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[0],
                    inputValueBytes[1]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 3, encoded exactly like its input value: two bytes, index 0
        /// first.
        /// </summary>
        public void ChangeThreshold3UpperThreshold(ushort channelIndex, ushort upperThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_2.ToString());
            byte subAddress = (byte)2;

            byte[] upperThresholdBytes = RequestUtils.GetBytes(upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[0],
                upperThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 3, with the same two-byte encoding.
        /// </summary>
        public void ChangeThreshold3LowerThreshold(ushort channelIndex, ushort lowerThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_2.ToString());
            byte subAddress = (byte)2;

            byte[] lowerThresholdBytes = RequestUtils.GetBytes(lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[0],
                lowerThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 4 is also 16-bit, but the value first passes through
        /// ExponentValueUtils.CalculateUShortExponentValue and only the converted number is
        /// encoded. The dependency check runs before the conversion.
        /// </summary>
        public bool ChangeThreshold4InputValue(ushort channelIndex, ushort inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_3.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                // Overwrites the parameter with the converted value. The caller's own variable is
                // unaffected, since ushort is passed by value.
                inputValue = ExponentValueUtils.CalculateUShortExponentValue(inputValue);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_3.ToString());
                byte subAddress = (byte)2;

                byte[] inputValueBytes = RequestUtils.GetBytes(inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x06,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[0],
                    inputValueBytes[1]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Applies the same conversion to the upper limit before splitting it into two bytes.
        /// </summary>
        public void ChangeThreshold4UpperThreshold(ushort channelIndex, ushort upperThreshold)
        {
            Session.BeginWrite(20);

            upperThreshold = ExponentValueUtils.CalculateUShortExponentValue(upperThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_3.ToString());
            byte subAddress = (byte)2;

            byte[] upperThresholdBytes = RequestUtils.GetBytes(upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[0],
                upperThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Applies the same conversion to the lower limit before splitting it into two bytes.
        /// </summary>
        public void ChangeThreshold4LowerThreshold(ushort channelIndex, ushort lowerThreshold)
        {
            Session.BeginWrite(20);

            lowerThreshold = ExponentValueUtils.CalculateUShortExponentValue(lowerThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_3.ToString());
            byte subAddress = (byte)2;

            byte[] lowerThresholdBytes = RequestUtils.GetBytes(lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[0],
                lowerThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 5 takes an int but still sends two bytes. The converted value is cast to
        /// ushort, which in an unchecked context keeps the low 16 bits; a converted result of 70000
        /// would go out as 4464.
        /// </summary>
        public bool ChangeThreshold5InputValue(ushort channelIndex, int inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_4.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                inputValue = ExponentValueUtils.CalculateUShortExponentValue(inputValue);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_4.ToString());
                byte subAddress = (byte)2;

                // This cast is where a value above 65535 or below zero is reduced to 16 bits.
                byte[] inputValueBytes = RequestUtils.GetBytes((ushort)inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x06,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[0],
                    inputValueBytes[1]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 5: conversion, ushort cast, two bytes with sub-address 2.
        /// </summary>
        public void ChangeThreshold5UpperThreshold(ushort channelIndex, int upperThreshold)
        {
            Session.BeginWrite(20);

            upperThreshold = ExponentValueUtils.CalculateUShortExponentValue(upperThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_4.ToString());
            byte subAddress = (byte)2;

            byte[] upperThresholdBytes = RequestUtils.GetBytes((ushort)upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[0],
                upperThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 5, converted and cast the same way.
        /// </summary>
        public void ChangeThreshold5LowerThreshold(ushort channelIndex, int lowerThreshold)
        {
            Session.BeginWrite(20);
            
            lowerThreshold = ExponentValueUtils.CalculateUShortExponentValue(lowerThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_4.ToString());
            byte subAddress = (byte)2;

            byte[] lowerThresholdBytes = RequestUtils.GetBytes((ushort)lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[0],
                lowerThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 6 follows threshold 5 exactly: int parameter, exponent conversion, cast to
        /// ushort, two bytes with sub-address 2.
        /// </summary>
        public bool ChangeThreshold6InputValue(ushort channelIndex, int inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_5.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                inputValue = ExponentValueUtils.CalculateUShortExponentValue(inputValue);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_5.ToString());
                byte subAddress = (byte)2;
                byte[] inputValueBytes = RequestUtils.GetBytes((ushort)inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x06,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[0],
                    inputValueBytes[1]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 6, same conversion and cast as its input value.
        /// </summary>
        public void ChangeThreshold6UpperThreshold(ushort channelIndex, int upperThreshold)
        {
            Session.BeginWrite(20);

            upperThreshold = ExponentValueUtils.CalculateUShortExponentValue(upperThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_5.ToString());
            byte subAddress = (byte)2;

            byte[] upperThresholdBytes = RequestUtils.GetBytes((ushort)upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[0],
                upperThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 6, same conversion and cast.
        /// </summary>
        public void ChangeThreshold6LowerThreshold(ushort channelIndex, int lowerThreshold)
        {
            Session.BeginWrite(20);

            lowerThreshold = ExponentValueUtils.CalculateUShortExponentValue(lowerThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_5.ToString());
            byte subAddress = (byte)2;

            byte[] lowerThresholdBytes = RequestUtils.GetBytes((ushort)lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[0],
                lowerThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 7 carries a float with no conversion. BitConverter.GetBytes yields its four
        /// IEEE 754 bytes in host order, and they are sent as indices 3, 2, 1, 0 with sub-address 4
        /// and width byte 0x08.
        /// </summary>
        public bool ChangeThreshold7InputValue(ushort channelIndex, float inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_6.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_6.ToString());
                byte subAddress = (byte)4;
                // On a little-endian host, 1.0f gives {0x00, 0x00, 0x80, 0x3F}, so the payload
                // carries 0x3F 0x80 0x00 0x00. The reordering is fixed and does not consult
                // BitConverter.IsLittleEndian.
                byte[] inputValueBytes = BitConverter.GetBytes(inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x08,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[3],
                    inputValueBytes[2],
                    inputValueBytes[1],
                    inputValueBytes[0]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 7, sent as a float with the same reversed byte order.
        /// </summary>
        public void ChangeThreshold7UpperThreshold(ushort channelIndex, float upperThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_6.ToString());
            byte subAddress = (byte)4;
            byte[] upperThresholdBytes = BitConverter.GetBytes(upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[3],
                upperThresholdBytes[2],
                upperThresholdBytes[1],
                upperThresholdBytes[0]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 7, with the same float encoding.
        /// </summary>
        public void ChangeThreshold7LowerThreshold(ushort channelIndex, float lowerThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_6.ToString());
            byte subAddress = (byte)4;
            byte[] lowerThresholdBytes = BitConverter.GetBytes(lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[3],
                lowerThresholdBytes[2],
                lowerThresholdBytes[1],
                lowerThresholdBytes[0]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 8 mirrors threshold 7: checked float write, four reversed bytes, sub-address
        /// 4.
        /// </summary>
        public bool ChangeThreshold8InputValue(ushort channelIndex, float inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_7.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_7.ToString());
                byte subAddress = (byte)4;
                byte[] inputValueBytes = BitConverter.GetBytes(inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x08,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[3],
                    inputValueBytes[2],
                    inputValueBytes[1],
                    inputValueBytes[0]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 8, four float bytes reversed.
        /// </summary>
        public void ChangeThreshold8UpperThreshold(ushort channelIndex, float upperThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_7.ToString());
            byte subAddress = (byte)4;
            byte[] upperThresholdBytes = BitConverter.GetBytes(upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[3],
                upperThresholdBytes[2],
                upperThresholdBytes[1],
                upperThresholdBytes[0]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 8, four float bytes reversed.
        /// </summary>
        public void ChangeThreshold8LowerThreshold(ushort channelIndex, float lowerThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_7.ToString());
            byte subAddress = (byte)4;
            byte[] lowerThresholdBytes = BitConverter.GetBytes(lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[3],
                lowerThresholdBytes[2],
                lowerThresholdBytes[1],
                lowerThresholdBytes[0]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }
        /// <summary>
        /// Threshold 9 returns to the int layout of thresholds 5 and 6: exponent conversion, cast
        /// to ushort, two bytes with sub-address 2.
        /// </summary>
        public bool ChangeThreshold9InputValue(ushort channelIndex, int inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_8.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                inputValue = ExponentValueUtils.CalculateUShortExponentValue(inputValue);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_8.ToString());
                byte subAddress = (byte)2;

                byte[] inputValueBytes = RequestUtils.GetBytes((ushort)inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x06,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[0],
                    inputValueBytes[1]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 9, converted and cast to 16 bits before encoding.
        /// </summary>
        public void ChangeThreshold9UpperThreshold(ushort channelIndex, int upperThreshold)
        {
            Session.BeginWrite(20);

            upperThreshold = ExponentValueUtils.CalculateUShortExponentValue(upperThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_8.ToString());
            byte subAddress = (byte)2;

            byte[] upperThresholdBytes = RequestUtils.GetBytes((ushort)upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[0],
                upperThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 9, converted and cast to 16 bits before encoding.
        /// </summary>
        public void ChangeThreshold9LowerThreshold(ushort channelIndex, int lowerThreshold)
        {
            Session.BeginWrite(20);
            
            lowerThreshold = ExponentValueUtils.CalculateUShortExponentValue(lowerThreshold);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_8.ToString());
            byte subAddress = (byte)2;

            byte[] lowerThresholdBytes = RequestUtils.GetBytes((ushort)lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x06,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[0],
                lowerThresholdBytes[1]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }
        /// <summary>
        /// Threshold 10 is 32-bit unsigned with no conversion. RequestUtils.GetBytes splits it into
        /// four bytes, sent in index order 0 to 3 with sub-address 4 and width byte 0x08. Unlike
        /// the float writes, the order is not reversed here.
        /// </summary>
        public bool ChangeThreshold10InputValue(ushort channelIndex, uint inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_9.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);
                
                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_9.ToString());
                byte subAddress = (byte)4;

                // Which byte is most significant on the wire depends on RequestUtils.GetBytes, not
                // on this method.
                byte[] inputValueBytes = RequestUtils.GetBytes((uint)inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x08,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[0],
                    inputValueBytes[1],
                    inputValueBytes[2],
                    inputValueBytes[3]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 10, four bytes in GetBytes order.
        /// </summary>
        public void ChangeThreshold10UpperThreshold(ushort channelIndex, uint upperThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_9.ToString());
            byte subAddress = (byte)4;

            byte[] upperThresholdBytes = RequestUtils.GetBytes((uint)upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[0],
                upperThresholdBytes[1],
                upperThresholdBytes[2],
                upperThresholdBytes[3]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 10, four bytes in GetBytes order.
        /// </summary>
        public void ChangeThreshold10LowerThreshold(ushort channelIndex, uint lowerThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_9.ToString());
            byte subAddress = (byte)4;

            byte[] lowerThresholdBytes = RequestUtils.GetBytes((uint)lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[0],
                lowerThresholdBytes[1], 
                lowerThresholdBytes[2],
                lowerThresholdBytes[3]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Threshold 11 matches threshold 10, keyed on the _10 handles.
        /// </summary>
        public bool ChangeThreshold11InputValue(ushort channelIndex, uint inputValue)
        {
            bool flag = this.DependencyChecker.IsInputEnabled(channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_10.ToString());
            if (!flag)
                return flag;
            else
            {
                Session.BeginWrite(20);

                byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_10.ToString());
                byte subAddress = (byte)4;

                byte[] inputValueBytes = RequestUtils.GetBytes((uint)inputValue);

                byte[] payload = RequestUtils.BuildRequestPayload(
                    0x86,
                    0x08,
                    channelIndex,
                    inputId,
                    subAddress,
                    inputValueBytes[0],
                    inputValueBytes[1],
                    inputValueBytes[2],
                    inputValueBytes[3]);

                var operation =
                 Builder.
                     InvokeFunctionProperty(0xDA, 0x00, payload)
                     .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                         null,
                         null
                     );

                CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
                return flag;
            }
        }

        /// <summary>
        /// Upper limit of threshold 11, four bytes in GetBytes order.
        /// </summary>
        public void ChangeThreshold11UpperThreshold(ushort channelIndex, uint upperThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_10.ToString());
            byte subAddress = (byte)4;

            byte[] upperThresholdBytes = RequestUtils.GetBytes((uint)upperThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                upperThresholdBytes[0],
                upperThresholdBytes[1],
                upperThresholdBytes[2],
                upperThresholdBytes[3]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Lower limit of threshold 11, four bytes in GetBytes order.
        /// </summary>
        public void ChangeThreshold11LowerThreshold(ushort channelIndex, uint lowerThreshold)
        {
            Session.BeginWrite(20);

            byte inputId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahLogicInputHandle.AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_10.ToString());
            byte subAddress = (byte)4;

            byte[] lowerThresholdBytes = RequestUtils.GetBytes((uint)lowerThreshold);

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x86,
                0x08,
                channelIndex,
                inputId,
                subAddress,
                lowerThresholdBytes[0],
                lowerThresholdBytes[1],
                lowerThresholdBytes[2],
                lowerThresholdBytes[3]);

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDA, 0x00, payload)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteProperty, channelIndex, inputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Fastwritable);
        }

        /// <summary>
        /// Reads the logic status output of channelIndex and hands the reply to responseAction. The
        /// index comes from the description by output handle, not input handle. The payload is
        /// 0x01, 0x04, channel, output id and sub-address 3, with no value bytes. It is sent as an
        /// 0xDF invocation named ReadProperty at normal priority.
        /// </summary>
        public void GetLogicStatus(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            // GetOutputIndexFromChannel is the output-side counterpart of the input lookup used by
            // the setters, keyed on the output handle's name.
            byte outputId =  RequestUtils.GetOutputIndexFromChannel(
            DeviceDescriptionProvider, channelIndex, SahLogicOutputHandle.AL_SAHLOGIC_STATUS_LOGIC.ToString());
            
            byte subAddress = (byte)3;

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x01,
                0x04,
                channelIndex,
                outputId,
                subAddress
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDF, 0x00, payload, responseAction)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadProperty, channelIndex, outputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Writable);
        }

        /// <summary>
        /// Same read as GetLogicStatus for the AL_SAHLOGIC_STATUS_LOGIC_1 output.
        /// </summary>
        public void GetLogicInvertStatus(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte outputId = RequestUtils.GetOutputIndexFromChannel(
            DeviceDescriptionProvider, channelIndex, SahLogicOutputHandle.AL_SAHLOGIC_STATUS_LOGIC_1.ToString());
            
            byte subAddress = (byte)3;
            
            byte[] payload = RequestUtils.BuildRequestPayload(
                0x01,
                0x04,
                channelIndex,
                outputId,
                subAddress
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDF, 0x00, payload, responseAction)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadProperty, channelIndex, outputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Writable);
        }
        /// <summary>
        /// Same read as GetLogicStatus for the threshold status output.
        /// </summary>
        public void GetLogicStatusThreshold(ushort channelIndex, Action<byte[]> responseAction)
        {
            Session.BeginRead(20);

            byte outputId = RequestUtils.GetOutputIndexFromChannel(
            DeviceDescriptionProvider, channelIndex, SahLogicOutputHandle.AL_SAHLOGIC_STATUS_THRESHOLD.ToString());
            byte subAddress = (byte)3;

            byte[] payload = RequestUtils.BuildRequestPayload(
                0x01,
                0x04,
                channelIndex,
                outputId,
                subAddress
                );

            var operation =
             Builder.
                 InvokeFunctionProperty(0xDF, 0x00, payload, responseAction)
                 .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadProperty, channelIndex, outputId),
                     null,
                     null
                 );

            CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Writable);
        }
        /// <summary>
        /// Overrides the base list of parameter names for this service. A new List is built on
        /// every call, so a caller that edits the result does not affect the next call. The first
        /// entry is the same parameter that GetAllNecessarySahLogicParametersOperation reads across
        /// all channels.
        /// </summary>
        public override IEnumerable<string> GetNeddedParameters()
        {
            return new List<string>()
            {
                "PID_SAHLOGIC_FUNCTION_LOGIC",
                "PID_SAHLOGIC_THRESHOLD_TYPE",
                "PID_SAHLOGIC_THRESHOLD_1_HIGH",
                "PID_SAHLOGIC_THRESHOLD_1_LOW",
                "PID_SAHLOGIC_THRESHOLD_2_HIGH",
                "PID_SAHLOGIC_THRESHOLD_2_LOW",
                "PID_SAHLOGIC_THRESHOLD_3_HIGH",
                "PID_SAHLOGIC_THRESHOLD_3_LOW",
                "PID_SAHLOGIC_THRESHOLD_4_HIGH",
                "PID_SAHLOGIC_THRESHOLD_4_LOW",
                "PID_SAHLOGIC_THRESHOLD_5_HIGH",
                "PID_SAHLOGIC_THRESHOLD_5_LOW",
                "PID_SAHLOGIC_THRESHOLD_6_HIGH",
                "PID_SAHLOGIC_THRESHOLD_6_LOW",
                "PID_SAHLOGIC_THRESHOLD_7_HIGH",
                "PID_SAHLOGIC_THRESHOLD_7_LOW",
                "PID_SAHLOGIC_THRESHOLD_8_HIGH",
                "PID_SAHLOGIC_THRESHOLD_8_LOW",
                "PID_SAHLOGIC_THRESHOLD_9_HIGH",
                "PID_SAHLOGIC_THRESHOLD_9_LOW",
                "PID_SAHLOGIC_THRESHOLD_10_HIGH",
                "PID_SAHLOGIC_THRESHOLD_10_LOW",
                "PID_SAHLOGIC_THRESHOLD_11_HIGH",
                "PID_SAHLOGIC_THRESHOLD_11_LOW",
                "PID_SAHLOGIC_SEND_THRESHOLD_HIGH",
                "PID_SAHLOGIC_TIME_THRESHOLD_HIGH",
                "PID_SAHLOGIC_SEND_THRESHOLD_LOW",
                "PID_SAHLOGIC_TIME_THRESHOLD_LOW",
                "PID_SAHLOGIC_THRESHOLD_IN_BETWEEN_ACTIVE",
                "PID_SAHLOGIC_TIME_THRESHOLD_MIDDLE",
                "PID_SAHLOGIC_CHANGE_THRESHOLD_MIREREN_TOOL",
                "PID_SAHLOGIC_TIME_THRESHOLD_MIDDLE",
                "PID_SAHLOGIC_INVERT"
            };
        }

        /// <summary>
        /// Explicit implementation that forwards add and remove to this class's
        /// ChannelParametersEvent. Handlers attached through ISahLogicService and those attached
        /// directly on the class therefore end up on the same event.
        /// </summary>
        event EventHandler<ReadAllChannelParametersArgs> ISahLogicService.ChannelParametersEvent
        {
            add
            {
                ChannelParametersEvent += value;
            }

            remove
            {
                ChannelParametersEvent -= value;
            }
        }

        /// <summary>
        /// Explicit IService member that delegates to the class's own IsSimulatedDevice.
        /// </summary>
        bool IService.IsSimulatedDevice() => IsSimulatedDevice();
    }
}
