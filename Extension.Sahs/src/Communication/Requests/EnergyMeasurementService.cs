/*
 * Runs the energy-measurement function of a device. It turns raw per-channel parameter records
 * into cached EnergyMeasurement objects, and it builds and schedules single read and write
 * operations on the communication controller. Each read or write follows the same path. The
 * session is marked with BeginRead or BeginWrite, RequestUtils builds a payload, and
 * Builder.InvokeFunctionProperty wraps the payload in a read-parameters or write-inputs property
 * call. OperationNameCreator then names the operation from command, channel and address or input
 * index, and CommunicationController.Schedule queues it. Read results reach the caller only
 * through the responseAction callback. The measurement cache and ReadAllChannelParameters are
 * shared state that Clear resets together.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using lanleLor.Communication.PropertiesGenerator;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Requests
{
    /// <summary>
    /// Besides the measurement cache, this class stores only DependencyChecker. The session,
    /// controller, device description provider and raw parameter records are used here but declared
    /// outside this class, reached through the BaseService base.
    /// </summary>
    public class EnergyMeasurementService : BaseService, IEnergyMeasurementService, IService
    {
        /// <summary>
        /// Cache of built measurements, kept to one per channel because
        /// GetChannelEnergyMeasurementParameters looks up the channel before adding. Entries stay
        /// until Clear, so records that arrive later for a cached channel are not picked up.
        /// </summary>
        private List<EnergyMeasurement> _energyMeasurements;
        /// <summary>
        /// Must be assigned before ResetTotalEnergyMeter or StatusSupervisionAcknowledge is called,
        /// because both call it without a null check and a null value throws
        /// NullReferenceException. The threshold, voltage, power factor and start/stop writes do
        /// not use it.
        /// </summary>
        public ISahDependencyChecker DependencyChecker { get; set; }
        /// <summary>
        /// GetAllEnergyMeasurementParameters skips channels up to and including this value, so only
        /// indices 7 and above are grouped into measurements. A direct call to
        /// GetChannelEnergyMeasurementParameters applies no such limit.
        /// </summary>
        private const UInt16 _lastGroupMonitoringAddress = 6;

        /// <summary>
        /// Stored as a number but matched as a hex string through HexUtils.ConvertToHexString, both
        /// against function ids in the device description and when passed to
        /// GetAllParametersOperations.
        /// </summary>
        private const UInt16 EnergyMeasurementFunctionId = 0xE017;
        /// <summary>
        /// The read code is the first payload argument of every Get method, and the write code is
        /// the first of every write.
        /// </summary>
        private const Byte ReadParameterRequest = 0x01;
        private const Byte WriteInputRequest = 0x86;
        /// <summary>
        /// Passed as the second payload argument only by reads; writes pass a literal 5 or 8
        /// instead. In this class the value grows with the fields after it: 4 before channel,
        /// address and length; 5 before channel, input, length and one value byte; 8 before
        /// channel, input, length and four value bytes.
        /// </summary>
        private const Byte ReadParameterRequestLength = 0x04;
        /// <summary>
        /// Property codes for Builder.InvokeFunctionProperty: every Get method uses the
        /// read-parameters code and every write uses the write-inputs code.
        /// </summary>
        private const Byte ReadParametersProperty = 0xE3;
        private const Byte WriteInputsProperty = 0xDA;
        /// <summary>
        /// Passed as the second InvokeFunctionProperty argument in every call here, reads and
        /// writes alike.
        /// </summary>
        private const Byte PropertyParameter = 0x00;

        /// <summary>
        /// Passes all dependencies to BaseService unchanged. DependencyChecker is not among them
        /// and must be set afterwards through its property.
        /// </summary>
        public EnergyMeasurementService(ICommunicationController communicationController,
            ISession session,
            IOperationCreator operationCreator,
            IDeviceDescriptionProvider deviceDescriptionProvider,
            IFramesService framesService)
            : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
            // Starts empty; a measurement is added on the first request for its channel.
            _energyMeasurements = new List<EnergyMeasurement>();
        }

        /// <summary>
        /// Yields one measurement per distinct channel index above 6 in ReadAllChannelParameters,
        /// in the order each channel first appears. As an iterator it does no work until
        /// enumerated, and it reruns the query on every new enumeration, reusing cached
        /// measurements. For example, records for channels 3, 7, 7 and 9 yield the measurement for
        /// 7, then the one for 9.
        /// </summary>
        public IEnumerable<EnergyMeasurement> GetAllEnergyMeasurementParameters()
        {
            // GroupBy only supplies the distinct channel keys. The grouped records are not used;
            // GetChannelEnergyMeasurementParameters queries and sorts them again by batch.
            var groupedAllChannelParametersArgs = ReadAllChannelParameters
                .Where(x => x.ChannelIndex > _lastGroupMonitoringAddress)
                .GroupBy(x => x.ChannelIndex);

            // The grouping is evaluated when the loop first asks for an element, not when the
            // query is declared above.
            foreach (var channelParametersArgs in groupedAllChannelParametersArgs)
            {
                // Every key comes from at least one record, so a null can be yielded only if that
                // channel's records are removed while the enumeration is in progress.
                yield return GetChannelEnergyMeasurementParameters(channelParametersArgs.Key);
            }
        }
        /// <summary>
        /// Returns the cached measurement for a channel, or builds one from the raw records.
        /// Building needs at least one record for the channel and a function in the device
        /// description whose id matches EnergyMeasurementFunctionId. The result is cached and
        /// returned on every later call until Clear.
        /// </summary>
        public EnergyMeasurement GetChannelEnergyMeasurementParameters(UInt16 channel)
        {
            // Lookup is by ChannelIndex alone, which keeps at most one measurement per channel.
            var measurement = _energyMeasurements.FirstOrDefault(x => x.ChannelIndex == channel);

            if (measurement == null)
            {
                // Raw payloads are put in BatchIndex order before they reach EnergyMeasurement;
                // records with batches 2, 0 and 1 give data in the order 0, 1, 2. Duplicate batch
                // indices are all kept, in their original relative order, because OrderBy is
                // stable.
                var parameters = ReadAllChannelParameters
                                .Where(x => x.ChannelIndex == channel)
                                .OrderBy(x => x.BatchIndex)
                                .Select(x => x.Data)
                                .ToList();

                // An empty result is logged and returned as null without caching, so a later call
                // after records arrive tries again. Callers must handle the null.
                if (!parameters.Any())
                {
                    Logger.GetLogger().LogWarning($"There are no energy measurement parameters for {channel}.");
                    return null;
                }

                // First throws InvalidOperationException when no function matches. The lookup runs
                // after the empty check, so a channel without records returns null before the
                // description is consulted.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(EnergyMeasurementFunctionId));

                // The ordered list of raw data arrays and the matching function description are
                // all EnergyMeasurement receives.
                measurement = new EnergyMeasurement(parameters, function);

                // Added only after construction returns, so if the lookup or the constructor
                // throws, no entry is left behind.
                _energyMeasurements.Add(measurement);
            }

            // Both the cached path and the freshly built path end here with the same object
            // reference stored in the cache.
            return measurement;
        }

        /// <summary>
        /// Returns whatever GetAllParametersOperations builds for this channel, given the energy
        /// measurement function id as a hex string and the arguments 1 and 0.
        /// </summary>
        public IEnumerable<IOperationRequest> GetAllEnergyMeasurementParametersOperation(UInt16 channel)
        {
            return GetAllParametersOperations(channel, HexUtils.ConvertToHexString(EnergyMeasurementFunctionId), 1, 0);
        }
        /// <summary>
        /// Drops every cached measurement and all raw channel records together, so the next
        /// GetChannelEnergyMeasurementParameters builds from fresh data. Clearing only one of the
        /// two would leave the cache and the records out of step.
        /// </summary>
        public override void Clear()
        {
            // Replacing the list has the same effect as clearing it, because the list itself is
            // never handed out.
            _energyMeasurements = new List<EnergyMeasurement>();
            ReadAllChannelParameters.Clear();
        }
        /// <summary>
        /// Every Get method follows the same steps. It marks the session as reading, builds a
        /// payload with channel, start address and length, wraps it in a read-parameters call that
        /// routes the reply to responseAction, and schedules it at high priority. The methods
        /// differ only in address, length, an extra 500 argument on some calls, and execution mode.
        /// Here: address 20, length 6, mode fixed to Periodically.
        /// </summary>
        public void GetCurrent(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            // Every read calls BeginRead before building and scheduling; the writes call
            // BeginWrite at the same point instead.
            Session.BeginRead();

            var address = (Byte)20;
            var length = (Byte)6;

            // Payload order: read code, 4, channel, address, length.
            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            // The reply goes only to responseAction; the method itself returns nothing.
            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            // The mode is fixed here, unlike GetPower, which lets the caller choose.
            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Same read at address 21, length 6, but the caller may pass an ExecutionMode, defaulting
        /// to Periodically. Only the Schedule call changes with that choice.
        /// </summary>
        public void GetPower(UInt16 channelIndex, Action<Byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Periodically)
        {
            Session.BeginRead();

            var address = (Byte)21;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, executionMode);
        }
        /// <summary>
        /// Address 29, length 6, caller-selected mode. Unlike GetCurrent and GetPower, it passes
        /// 500 as a fifth InvokeFunctionProperty argument, as do GetTotalEnergyConsumptionDate,
        /// GetTodayTotalEnergyConsumption and GetIntermediateMeterEnergyConsumptionGroup.
        /// </summary>
        public void GetTotalEnergyConsumptionValue(UInt16 channelIndex, Action<Byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Periodically)
        {
            Session.BeginRead();

            var address = (Byte)29;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction,
                    500)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, executionMode);
        }
        /// <summary>
        /// Address 30 with length 7, the only read here using 7. It has the 500 argument and a
        /// caller-selected mode, as in GetTotalEnergyConsumptionValue.
        /// </summary>
        public void GetTotalEnergyConsumptionDate(UInt16 channelIndex, Action<Byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Periodically)
        {
            Session.BeginRead();

            var address = (Byte)30;
            var length = (Byte)7;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction,
                    500)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, executionMode);
        }
        /// <summary>
        /// Address 22, length 6, with the 500 argument and a caller-selected mode that defaults to
        /// Periodically.
        /// </summary>
        public void GetTodayTotalEnergyConsumption(UInt16 channelIndex, Action<Byte[]> responseAction, ExecutionMode executionMode = ExecutionMode.Periodically)
        {
            Session.BeginRead();

            var address = (Byte)22;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction,
                    500)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, executionMode);
        }
        /// <summary>
        /// Address 33, length 6, with the 500 argument, but the mode is fixed to Periodically
        /// instead of chosen by the caller.
        /// </summary>
        public void GetIntermediateMeterEnergyConsumptionGroup(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)33;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction,
                    500)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 2, length 17, Cyclic. GetTotalEnergyPeriodConsumptionDay1To3 starts at the same
        /// address with length 8, so both build their operation name from the same command, channel
        /// and address. How two operations with equal names are treated is up to the controller.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionGroup(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)2;
            var length = (Byte)17;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 10, length 27, Cyclic. The per-day intermediate reads use addresses 10 to 18 and
        /// the element index read uses 19. GetIntermediateMeterPeriodDay1Data shares address 10,
        /// and with it the operation name arguments.
        /// </summary>
        public void GetIntermediateMeterPeriodConsumptionGroup(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)10;
            var length = (Byte)27;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 32, length 3, Periodically. It is one of three reads using length 3; the others
        /// are the two index reads at addresses 9 and 19.
        /// </summary>
        public void GetContactStatusSupervision(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)32;
            var length = (Byte)3;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 23, length 18, Periodically. The four limit reads use addresses 23, 24, 25 and
        /// 26 with length 6 each. GetCurrentOverloadLimit shares address 23 and therefore the
        /// operation name arguments.
        /// </summary>
        public void GetMonitoringLoadStatusThresholds(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)23;
            var length = (Byte)18;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 27, length 10, Periodically. GetPowerFactor reads the same start address with
        /// length 6, and GetVoltage reads address 28 with length 6. This combined read and
        /// GetPowerFactor get their operation names from identical arguments.
        /// </summary>
        public void GetPowerFactorAndVoltage(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)27;
            var length = (Byte)10;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 28, length 6, Periodically.
        /// </summary>
        public void GetVoltage(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)28;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 27, length 6, Periodically: the same address as GetPowerFactorAndVoltage, with
        /// the smaller length.
        /// </summary>
        public void GetPowerFactor(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)27;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 23, length 6, Periodically: the same address as
        /// GetMonitoringLoadStatusThresholds, with the smaller length.
        /// </summary>
        public void GetCurrentOverloadLimit(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)23;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 24, length 6, Periodically.
        /// </summary>
        public void GetCurrentInOperationLimit(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)24;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 25, length 6, Periodically.
        /// </summary>
        public void GetCurrentUnderloadLimit(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)25;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 26, length 6, Periodically, the last of the four limit reads.
        /// </summary>
        public void GetCurrentStandbyLimit(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)26;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Periodically);
        }
        /// <summary>
        /// Address 9, length 3, Cyclic, like the other period reads.
        /// </summary>
        public void GetTotalEnergyPeriodHistoryIndex(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)9;
            var length = (Byte)3;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 2, length 8, Cyclic. With Day4To6 at 5 and Day7 at 8, the three day reads step
        /// through addresses in threes.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionDay1To3(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)2;
            var length = (Byte)8;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 5, length 8, Cyclic.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionDay4To6(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)5;
            var length = (Byte)8;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 8 with length 4, Cyclic; the smallest length of the three day reads.
        /// </summary>
        public void GetTotalEnergyPeriodConsumptionDay7(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)8;
            var length = (Byte)4;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 19, length 3, Cyclic.
        /// </summary>
        public void GetIntermediateMeterPeriodElementIndex(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)19;
            var length = (Byte)3;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 10, length 6, Cyclic. Day 1 data and date use addresses 10 and 12, day 2 uses 13
        /// and 15, and day 3 uses 16 and 18, so each day's pair starts 3 after the previous one.
        /// </summary>
        public void GetIntermediateMeterPeriodDay1Data(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)10;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 12, length 6, Cyclic.
        /// </summary>
        public void GetIntermediateMeterPeriodDay1Date(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)12;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 13, length 6, Cyclic.
        /// </summary>
        public void GetIntermediateMeterPeriodDay2Data(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)13;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 15, length 6, Cyclic.
        /// </summary>
        public void GetIntermediateMeterPeriodDay2Date(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)15;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 16, length 6, Cyclic.
        /// </summary>
        public void GetIntermediateMeterPeriodDay3Data(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)16;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Address 18, length 6, Cyclic; the last address before the element index read at 19.
        /// </summary>
        public void GetIntermediateMeterPeriodDay3Date(UInt16 channelIndex, Action<Byte[]> responseAction)
        {
            Session.BeginRead();

            var address = (Byte)18;
            var length = (Byte)6;

            var payload = RequestUtils.BuildRequestPayload(ReadParameterRequest,
                    ReadParameterRequestLength,
                    channelIndex,
                    address,
                    length);

            var operation = Builder.InvokeFunctionProperty(ReadParametersProperty,
                    PropertyParameter,
                    payload,
                    responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameters,
                                                                    channelIndex,
                                                                    address));

            CommunicationController.Schedule(operation, Priority.High, ExecutionMode.Cyclic);
        }
        /// <summary>
        /// Writes the value 1 to the channel's reset input, but only if DependencyChecker reports
        /// that input as enabled. When it is not enabled, the method returns false without touching
        /// the session or scheduling anything. True means the write was queued as one low-priority
        /// operation, not that the device has carried it out.
        /// </summary>
        public Boolean ResetTotalEnergyMeter(UInt16 channelIndex)
        {
            var dependencySuccess = DependencyChecker.IsInputEnabled(channelIndex, EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_RESET_TOTAL_ENERGY_CONSUMPTION.ToString());

            // Returning before BeginWrite keeps the session unchanged when the input is disabled.
            if (!dependencySuccess) return dependencySuccess;

            Session.BeginWrite();

            // The device description maps the channel and the input handle name to the index used
            // in both the payload and the operation name.
            var inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_RESET_TOTAL_ENERGY_CONSUMPTION.ToString());
            var length = (Byte)1;
            var value = (Byte)1;
            // Payload order: write code, 5, channel, input index, length 1, value 1.
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)5, channelIndex, inputIndex, length, value);


            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                inputIndex));

            // Writes are queued at low priority in Single mode, unlike the high-priority
            // Periodically or Cyclic reads above.
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);

            // Always true at this point, because the false case returned earlier.
            return dependencySuccess;
        }
        /// <summary>
        /// The same gated one-byte write as ResetTotalEnergyMeter, aimed at the contact status
        /// supervision acknowledge input. It likewise returns false, with nothing scheduled, when
        /// the checker reports the input disabled.
        /// </summary>
        public Boolean StatusSupervisionAcknowledge(UInt16 channelIndex)
        {
            var dependencySuccess = DependencyChecker.IsInputEnabled(channelIndex, EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_CONTACT_STATUS_SUPERVISION_ACKNOWLEDGE.ToString());

            if (!dependencySuccess) return dependencySuccess;

            Session.BeginWrite();

            var inputIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_CONTACT_STATUS_SUPERVISION_ACKNOWLEDGE.ToString());
            var length = (Byte)1;
            var value = (Byte)1;
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)5, channelIndex, inputIndex, length, value);


            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                inputIndex));

            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);

            return dependencySuccess;
        }
        /// <summary>
        /// Writes a four-byte float limit to one of two inputs chosen by current. True selects the
        /// plain maximum threshold handle and false the handle ending in _1. There is no dependency
        /// check and no return value, so a disabled input is not reported here.
        /// </summary>
        public void SetOverloadMaximumThreshold(Byte channelIndex, Single limit, Boolean current)
        {
            string input = current
                               ? EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_MAXIMUM_THRESHOLD.ToString()
                               : EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_MAXIMUM_THRESHOLD_1.ToString();
            // BeginWrite runs before the input lookup, so the session is already marked for
            // writing if GetInputIndexFromChannel throws.
            Session.BeginWrite();

            // Despite its name, channelId holds the input index looked up for the chosen handle;
            // both the payload and the operation name use it.
            var channelId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);
            var length = (Byte)4;

            // BitConverter returns bytes in machine order, and they are sent from index 3 down to
            // 0. On a little-endian machine this puts the most significant byte first: 1.0f gives
            // 00 00 80 3F and goes out as 3F 80 00 00.
            var limitBytes = BitConverter.GetBytes(limit);
            // Payload order: write code, 8, channel, input index, length 4, then the four float
            // bytes.
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)8, channelIndex, channelId, length, limitBytes[3], limitBytes[2],
                                                           limitBytes[1], limitBytes[0]);

            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                channelId));
            // Queued once at low priority, like every write in this class.
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);
        }
        /// <summary>
        /// The same float write, choosing between the overload threshold handle (current true) and
        /// its _1 variant (current false).
        /// </summary>
        public void SetInOperationOverloadThreshold(Byte channelIndex, Single limit, Boolean current)
        {
            string input = current
                               ? EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_OVERLOAD_THRESHOLD.ToString()
                               : EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_OVERLOAD_THRESHOLD_1.ToString();
            Session.BeginWrite();

            var channelId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);
            var length = (Byte)4;

            var limitBytes = BitConverter.GetBytes(limit);
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)8, channelIndex, channelId, length, limitBytes[3], limitBytes[2],
                                                           limitBytes[1], limitBytes[0]);

            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                channelId));
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);
        }
        /// <summary>
        /// The same float write, choosing between the in-operation threshold handle and its _1
        /// variant.
        /// </summary>
        public void SetUnderloadInOperationThreshold(Byte channelIndex, Single limit, Boolean current)
        {
            string input = current
                               ? EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_IN_OPERATION_THRESHOLD.ToString()
                               : EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_IN_OPERATION_THRESHOLD_1.ToString();
            Session.BeginWrite();

            var channelId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);
            var length = (Byte)4;

            var limitBytes = BitConverter.GetBytes(limit);
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)8, channelIndex, channelId, length, limitBytes[3], limitBytes[2],
                                                           limitBytes[1], limitBytes[0]);

            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                channelId));

            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);
        }
        /// <summary>
        /// The same float write, choosing between the standby threshold handle and its _1 variant.
        /// </summary>
        public void SetStandbyUnderloadThreshold(Byte channelIndex, Single limit, Boolean current)
        {
            string input = current
                               ? EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_STAND_BY_THRESHOLD.ToString()
                               : EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_STAND_BY_THRESHOLD_1.ToString();
            Session.BeginWrite();

            var channelId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, input);
            var length = (Byte)4;

            var limitBytes = BitConverter.GetBytes(limit);
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)8, channelIndex, channelId, length, limitBytes[3], limitBytes[2],
                                                           limitBytes[1], limitBytes[0]);

            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                channelId));

            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);
        }
        /// <summary>
        /// Writes a float to the voltage value input. Unlike the threshold setters it always
        /// targets the same handle, and it has no dependency check.
        /// </summary>
        public void SetVoltage(Byte channelIndex, Single voltage)
        {
            Session.BeginWrite();
            var channelId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_VOLTAGE_VALUE.ToString());
            var length = (Byte)4;

            // Sent in the same byte order as the thresholds, index 3 first. For example, 230.0f is
            // 0x43660000 and goes out as 43 66 00 00 on a little-endian machine.
            var voltageBytes = BitConverter.GetBytes(voltage);
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)8, channelIndex, channelId, length, voltageBytes[3], voltageBytes[2],
                                                           voltageBytes[1], voltageBytes[0]);

            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                channelId));
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);
        }
        /// <summary>
        /// The same float write to the power factor input. For example, 0.5f is 0x3F000000 and goes
        /// out as 3F 00 00 00 on a little-endian machine.
        /// </summary>
        public void SetPowerFactorCosPhi(Byte channelIndex, Single powerFactor)
        {
            Session.BeginWrite();
            var channelId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_POWER_FACTOR.ToString());
            var length = (Byte)4;

            var powerFactorBytes = BitConverter.GetBytes(powerFactor);
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)8, channelIndex, channelId, length, powerFactorBytes[3], powerFactorBytes[2],
                                                           powerFactorBytes[1], powerFactorBytes[0]);

            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                channelId));
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);
        }
        /// <summary>
        /// Writes one byte to the start/stop intermediate meter input: 1 when
        /// startIntermediateMeter is true, 0 when false. It uses the one-byte layout with 5 as the
        /// second payload argument, and has no dependency check.
        /// </summary>
        public void StartStopIntermediateMeter(Byte channelIndex, Boolean startIntermediateMeter)
        {
            Session.BeginWrite();
            var channelId = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, EnergyMeasurementInputHandle.AL_ENERGY_MEASUREMENT_START_STOP_INTERMEDIATE_METER.ToString());
            var length = (Byte)1;

            // Unlike the reset and acknowledge writes, the value byte here depends on the argument
            // instead of always being 1.
            var payload = RequestUtils.BuildRequestPayload(WriteInputRequest, (Byte)5, channelIndex, channelId, length, startIntermediateMeter ? (byte)0x01 : (byte)0x00);

            var operation = Builder.InvokeFunctionProperty(WriteInputsProperty,
                    PropertyParameter,
                    payload)
                   .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.WriteInputs,
                                                                                channelIndex,
                                                                                channelId));
            CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.Single);
        }
        /// <summary>
        /// Explicit IService implementation: calls made through an IService reference land here and
        /// return BaseService's answer unchanged.
        /// </summary>
        bool IService.IsSimulatedDevice()
        {
            return base.IsSimulatedDevice();
        }
    }
}
