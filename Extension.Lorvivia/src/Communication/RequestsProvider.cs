/*
 * Builds operation requests for a device data interface reached by invoking function property 201
 * on object index 7. Most payloads start with a service byte (the Service enum values) and a
 * function byte. Reads pass the short read delay and writes the long write delay to
 * InvokeFunctionProperty. Every request except the name read also stores its payload as
 * comma-separated hex in DetailedInformation. The provider keeps no state; callers schedule the
 * returned requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Lorvivia.Model;
using Extension.Lorvivia.Model.Services;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;

namespace Extension.Lorvivia.Communication
{
    internal class RequestsProvider
    {
        internal const byte ObjectIdx = 7;
        /// <summary>
        /// Reads and writes use the same property index; the two names only mark the direction.
        /// </summary>
        internal const byte GetDataPropertyIdx = 201;
        internal const byte SetDataPropertyIdx = 201;
        /// <summary>
        /// Internal so callers can reuse it as the default delayTime of the read helpers.
        /// </summary>
        internal const int SleepTimeAfterReadRequest = 50;
        private const int SleepTimeAfterWriteRequest = 1500;

        internal IOperationRequest CreateReadStatusRequest(Action<IEnumerable<byte>> resultHandler)
        {
            return CreateReadRequest(Model.Service.FunctionService, FunctionService.ReadStatus, resultHandler,
                SleepTimeAfterReadRequest);
        }

        internal IOperationRequest CreateReadDeviceService(
            DeviceService deviceService,
            Action<IEnumerable<byte>> resultHandler, int delayTime = SleepTimeAfterReadRequest)
        {
            return CreateReadRequest(Model.Service.DeviceService, deviceService, resultHandler, delayTime);
        }

        internal IOperationRequest CreateReadDataFromDbRequest(DbService dbService, Action<IEnumerable<byte>> resultHandler, int delayTime = SleepTimeAfterReadRequest)
        {
            return CreateReadRequest(Model.Service.DbService, dbService, resultHandler, delayTime);
        }

        /// <summary>
        /// Accepts only TeachScene and TriggerScene and throws InvalidOperationException for any
        /// other code. The payload is 0x01, the function code, then the scene number minus one, so
        /// scenes are 1-based for callers and 0-based on the wire. For example, triggering scene 3
        /// sends 0x01,0x03,0x02 and is named Scene.3.TriggerScene.
        /// </summary>
        internal IOperationRequest CreateSceneRequest(byte sceneNumber, FunctionService functionService)
        {
            if(functionService != FunctionService.TeachScene && functionService != FunctionService.TriggerScene)
                throw new InvalidOperationException($"Only {FunctionService.TeachScene} and {FunctionService.TriggerScene} functions are supported.");

            IChainable builder = new OperationBasedBuilder();
            // The leading 0x01 equals Service.FunctionService; a scene number of 0 wraps to 0xFF
            // when compiled unchecked.
            var rawData = new byte[] { 0x01, (byte)functionService, (byte)(sceneNumber-1) };
            var operationRequest = new OperationRequest(builder
                .InvokeFunctionProperty(SetDataPropertyIdx, ObjectIdx, rawData, result => { }, SleepTimeAfterWriteRequest)
                .BuildOperation($"Scene.{sceneNumber}.{functionService}"));
            operationRequest.DetailedInformation = string.Join(",", rawData.Select(b => "0x" + b.ToString("X2")));
            return operationRequest;
        }

        /// <summary>
        /// Chains three invocations under service 0x03 with function codes 13, 14 and 15 for
        /// RemoteName (the DbService Remote1 to Remote3 values), or 10, 11 and 12 otherwise
        /// (Manufacturer1 to Manufacturer3). Each reply is appended to one list. The third callback
        /// reads the first byte as a length and hands that many following bytes to the handler.
        /// This relies on the three callbacks running in chain order.
        /// </summary>
        internal IOperationRequest CreateReadNameRequest(Action<byte[]> resultHadler, Name name)
        {
            IChainable builder = new OperationBasedBuilder();
            // A fresh list per call, shared by the three callbacks of this one request.
            var allBytesForName =  new List<byte>();
            var operation = new OperationRequest(builder
                .InvokeFunctionProperty(GetDataPropertyIdx, ObjectIdx, new byte[] { 0x03, name == Name.RemoteName ? (byte)13 : (byte)10 }, rawResult => { allBytesForName.AddRange(rawResult); }, SleepTimeAfterReadRequest)
                .InvokeFunctionProperty(GetDataPropertyIdx, ObjectIdx, new byte[] { 0x03, name == Name.RemoteName ? (byte)14 : (byte)11 }, rawResult => { allBytesForName.AddRange(rawResult); }, SleepTimeAfterReadRequest)
                .InvokeFunctionProperty(GetDataPropertyIdx, ObjectIdx, new byte[] { 0x03, name == Name.RemoteName ? (byte)15 : (byte)12 }, rawResult =>
                {
                    allBytesForName.AddRange(rawResult);
                    // An empty list makes ElementAt throw; if the length byte exceeds the bytes
                    // that arrived, Take returns only what is there. For example, a list of
                    // 3,'a','b','c','x' yields 'a','b','c'.
                    var size = allBytesForName.ElementAt(0);
                    resultHadler(allBytesForName.Skip(1).Take(size).ToArray());
                }, SleepTimeAfterReadRequest)
                .BuildOperation($"Read.{name}"));
            return operation;
        }

        /// <summary>
        /// The payload is 0x01 (the FunctionService service), 0x01 (the Write function), then the
        /// status bytes. A new Status sends those two bytes followed by seven 0xF0 bytes, nine in
        /// all.
        /// </summary>
        internal IOperationRequest SetStatus(Status status)
        {
            IChainable builder = new OperationBasedBuilder();
            var statusBytes = new List<byte> { 0x01, 0x01 };
            statusBytes.AddRange(status.RawData);
            var operation = new OperationRequest(builder
                .InvokeFunctionProperty(SetDataPropertyIdx, ObjectIdx, statusBytes.ToArray(), result => { }, SleepTimeAfterWriteRequest)
                .BuildOperation($"Write.Status"));
            operation.DetailedInformation = string.Join(",", statusBytes.Select(b => "0x" + b.ToString("X2")));
            return operation;
        }

        /// <summary>
        /// The payload is service byte 0x02 followed by the code; for example,
        /// ActivateForceOperation sends 0x02,0x07 under the name Write.ActivateForceOperation.
        /// </summary>
        internal IOperationRequest ExecuteDeviceService(DeviceService deviceService)
        {
            IChainable builder = new OperationBasedBuilder();
            var statusBytes = new List<byte> { 0x02, (byte)deviceService };
            var operation = new OperationRequest(builder
                .InvokeFunctionProperty(SetDataPropertyIdx, ObjectIdx, statusBytes.ToArray(), result => { }, SleepTimeAfterWriteRequest)
                .BuildOperation($"Write.{deviceService}"));
            operation.DetailedInformation = string.Join(",", statusBytes.Select(b => "0x" + b.ToString("X2")));
            return operation;
        }

        /// <summary>
        /// Convert.ToByte goes through the enum's IConvertible, so any code above 255 would throw
        /// OverflowException. For example, DeviceService.GetPresenceState gives the payload
        /// 0x02,0x0E, the name Read.DeviceService.GetPresenceState and the detail text "0x02,0x0E".
        /// The handler receives the raw reply unchanged.
        /// </summary>
        private IOperationRequest CreateReadRequest<T>(Model.Service service, T function, Action<IEnumerable<byte>> resultHandler, int delay) where T : struct
        {
            IChainable builder = new OperationBasedBuilder();
            var data = new List<byte>
            {
                (byte)service,
                Convert.ToByte(function)
            };
            var operation = new OperationRequest(builder
                .InvokeFunctionProperty(GetDataPropertyIdx, ObjectIdx, data, resultHandler, delay)
                .BuildOperation($"Read.{service}.{function}"));
            operation.DetailedInformation = string.Join(",", data.Select(b => "0x" + b.ToString("X2")));
            return operation;
        }
    }
}
