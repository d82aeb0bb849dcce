/*
 * Runs one lighting command against a device by writing it through bus properties and then polling
 * for the reply. Write picks the two-step or four-step exchange from the shared static
 * CommunicationMode, runs it up to four times, and accepts the first reply that IsValid matches
 * against the property's Response pattern. Every read and write goes through
 * TimeDrivenCommandQueue and blocks until it has run, so the whole exchange is synchronous on the
 * caller's thread. Channel, device, mode and IsInitialized are static and shared by every
 * operation: a configuration write sets the first three, and a DisconnectEvent clears
 * IsInitialized, which ends any wait in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;
using lanleLor.CommunicationModel;
using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Operations
{
    public abstract class DaliOperationBase : Operation
    {
        /// <summary>
        /// Signature shared by TwoStepsWrite and FourStepsWrite, so Write can pick one of them per
        /// call.
        /// </summary>
        private delegate OperationResult WriteToDevice(IDeviceAccess deviceAccess, byte[] command, DeviceInfoProperty property, double delay);
        private WriteToDevice _writeToDevice;

        protected enum CommunicationModes
        {
            TwoSteps = 0,
            FourSteps = 1
        }

        /// <summary>
        /// Shared by all operations; set from byte 2 of a configuration command in
        /// DaliWriteCommandOperation.
        /// </summary>
        protected static CommunicationModes CommunicationMode;

        protected IEventAggregator EventAggregator { get; private set; }
        protected static byte DaliChannel { get; set; }
        protected static byte Device { get; set; }
        /// <summary>
        /// 300 seconds: the limit on polling a busy device, checked by IsTimeout.
        /// </summary>
        protected readonly TimeSpan WriteTimeout;

        /// <summary>
        /// 60 seconds: the limit on the whole retry loop in Write, measured from the first attempt.
        /// </summary>
        private readonly TimeSpan _commandTimeout;

        /// <summary>
        /// Static, so one disconnect stops every operation. While it is false, Write returns Busy
        /// at once and the polling loops exit.
        /// </summary>
        protected static bool IsInitialized;

        /// <summary>
        /// The aggregator that already holds the shared disconnect subscription.
        /// </summary>
        private static IEventAggregator _disconnectSubscribedAggregator;

        protected DaliOperationBase(IOperationRequest operationRequest, DeviceInfo deviceInfo, IEventAggregator eventAggregator) :
            base(deviceInfo, operationRequest.DeviceInfoProperty, operationRequest.Value)
        {
            EventAggregator = eventAggregator;
            WriteTimeout = TimeSpan.FromSeconds(300);
            _commandTimeout = TimeSpan.FromSeconds(60);
            // One subscription per aggregator is enough, since it only clears the shared flag.
            if (!ReferenceEquals(_disconnectSubscribedAggregator, eventAggregator))
            {
                EventAggregator.GetEvent<DisconnectEvent>().Subscribe(e => IsInitialized = false);
                _disconnectSubscribedAggregator = eventAggregator;
            }
        }

        protected OperationResult Write(IDeviceAccess deviceAccess, double delay, DeviceInfoProperty property, byte[] command)
        {
            // Nothing is sent until the flag is set; the caller gets ExecutionResult.Busy with no
            // value.
            if (!IsInitialized)
            {
                return new OperationResult(property, null, ExecutionResult.Busy);
            }

            // Chosen on every call, so a configuration change takes effect from the next Write.
            _writeToDevice = CommunicationMode == CommunicationModes.TwoSteps ? TwoStepsWrite : (WriteToDevice) FourStepsWrite;

            const int tries = 3;
            var time = DateTime.Now;
            OperationResult operationResult = null;
            // With i running from 0 to 3 inclusive, the command is sent at most four times.
            for (var i = 0; i <= tries; i++)
            {
                operationResult = _writeToDevice(deviceAccess, command, property, delay);
                // A reply is accepted only when it matches property.Response. A null value, such
                // as the one from a timed-out poll, never matches, so the command is sent again.
                if (IsValid(new DaliCommandDescription() {Channel = DaliChannel, Device = Device, Command = command},
                    operationResult.Value as byte[], property.Response))
                {
                    return operationResult;
                }

                // Checked only after a failed attempt. Once 60 seconds have passed since the first
                // send, or after a disconnect, no further attempt is made. An empty result carrying
                // the fail cause set by the attempt is returned instead.
                if (DateTime.Now - time > _commandTimeout || !IsInitialized)
                {
                    return OperationResult.GetEmpty(property, operationResult.FailCause);
                }
            }
            return OperationResult.GetEmpty(property, operationResult.FailCause);
        }

        /// <summary>
        /// Sends the full command to the operation's own property, then polls that same property
        /// until its first byte stops signalling work in progress.
        /// </summary>
        private OperationResult TwoStepsWrite(IDeviceAccess deviceAccess, byte[] command, DeviceInfoProperty property, double delay)
        {
            WriteCommand(deviceAccess, command, delay);
            ReadPropertyCommand response = null;
            var startTime = DateTime.Now;
            byte responseCommand = 0;
            // Polls every half second as long as the bus is connected, 300 seconds have not
            // passed, the read returns a byte array, and its first byte is 0x7E or 0x7D. A failed
            // read ends the loop with responseCommand 0.
            while (IsInitialized && !IsTimeout(startTime) && TryGetResponseInTwoStepsMode(deviceAccess, out response, out responseCommand) && IsWorkInProgress(responseCommand))
            {
                Thread.Sleep(TimeSpan.FromSeconds(0.5));
            }

            // Checked before the timeout here, so an unknown reply still raises
            // DaliCommandUnknownEvent with the property name even after a timeout.
            if (IsCommandUnknown(responseCommand))
            {
                EventAggregator.GetEvent<DaliCommandUnknownEvent>().Publish(property.Name);
                return OperationResult.GetEmpty(property, OperationResultFailCause.DaliCommandUnknown);
            }

            if (IsTimeout(startTime))
            {
                // Reported as executed, but with no value and a DeviceBusy cause. IsValid rejects
                // it, so Write tries again.
                return new OperationResult(property, null, ExecutionResult.Executed) { FailCause = OperationResultFailCause.DeviceBusy };
            }

            // response is null if no read ran successfully, and the value is then null.
            return new OperationResult(property, response?.Value, ExecutionResult.Executed);
        }

        /// <summary>
        /// Writes the parameters and the command byte to separate properties, polls the one-byte
        /// status property 201, then reads nine more bytes from property 202.
        /// </summary>
        private OperationResult FourStepsWrite(IDeviceAccess deviceAccess, byte[] command, DeviceInfoProperty property, double delay)
        {
            WriteCommand(deviceAccess, command, delay);
            byte response;
            var startTime = DateTime.Now;
            // A failed read sets response to 0, which ends the loop and becomes the first byte of
            // the result.
            while (TryGetResponseInFourStepsMode(deviceAccess, out response) && IsWorkInProgress(response) && !IsTimeout(startTime) && IsInitialized)
            {
                Thread.Sleep(TimeSpan.FromSeconds(0.5));
            }

            // Unlike TwoStepsWrite, a timeout here takes precedence over an unknown reply.
            if (IsTimeout(startTime))
            {
                return OperationResult.GetEmpty(property, OperationResultFailCause.DeviceBusy);
            }

            if (IsCommandUnknown(response))
            {
                EventAggregator.GetEvent<DaliCommandUnknownEvent>().Publish(property.Name);
                return OperationResult.GetEmpty(property, OperationResultFailCause.DaliCommandUnknown);
            }

            // The value is always ten bytes: the status byte followed by nine bytes from property
            // 202. For example, 0x05 followed by nine zeros when that read returns nothing.
            return new OperationResult(property, new byte[] {response}.Concat(ReadResponseValues(deviceAccess)).ToArray(), ExecutionResult.Executed);
        }

        /// <summary>
        /// A reply byte of 0x81 is treated as an unknown command.
        /// </summary>
        private static bool IsCommandUnknown(int response)
        {
            return response == 0x81;
        }

        protected bool IsTimeout(DateTime startTime)
        {
            return DateTime.Now - startTime > WriteTimeout;
        }

        /// <summary>
        /// Returns false with result 0 when the read has no value or the bus has disconnected,
        /// which ends the four-step polling loop.
        /// </summary>
        private bool TryGetResponseInFourStepsMode(IDeviceAccess deviceAccess, out byte result)
        {
            var command = ReadResponse(deviceAccess);
            if (command?.Value == null || !IsInitialized)
            {
                result = 0;
                return false;
            }

            result = Convert.ToByte(command.Value);
            return true;
        }

        /// <summary>
        /// Reads the operation's own property. Only a byte array counts, and its first byte becomes
        /// responseCommand.
        /// </summary>
        private bool TryGetResponseInTwoStepsMode(IDeviceAccess deviceAccess, out ReadPropertyCommand response, out byte responseCommand)
        {
            response = ReadCommand(deviceAccess, DeviceInfoProperty);
            if (response?.Value == null || !(response.Value is byte[]) || !IsInitialized)
            {
                responseCommand = 0;
                return false;
            }

            var result = (byte[]) response.Value;
            responseCommand = result[0];
            return true;
        }

        /// <summary>
        /// Two-step mode writes all the bytes as ten elements of the operation's property.
        /// Four-step mode writes the parameters first and the command byte last, to object 5
        /// properties 202 and 201. The caller's thread then sleeps for delay seconds before any
        /// polling starts.
        /// </summary>
        private void WriteCommand(IDeviceAccess deviceAccess, byte[] command, double delay)
        {
            if (CommunicationMode == CommunicationModes.TwoSteps)
                WriteCommand(deviceAccess, command, 10, DeviceInfoProperty);
            else
            {
                WriteCommandParameters(deviceAccess, command);
                WriteCommand(deviceAccess, command[0]);
            }

            Thread.Sleep(TimeSpan.FromSeconds(delay));
        }

        /// <summary>
        /// Writes every byte after the first, counting them as elements, so a ten-byte command
        /// gives nine.
        /// </summary>
        protected virtual void WriteCommandParameters(IDeviceAccess deviceAccess, byte[] command)
        {
            var data = command.Skip(1).ToArray();
            WriteCommand(deviceAccess, data, (byte)data.Length, 5, 202, "PT_UNSIGNED_CHAR");
        }

        private static void WriteCommand(IDeviceAccess deviceAccess, byte command)
        {
            WriteCommand(deviceAccess, command, 1, 5, 201, "PT_UNSIGNED_CHAR");
        }

        /// <summary>
        /// Falls back to nine zero bytes when the read or its byte array is missing, which keeps
        /// the four-step result ten bytes long.
        /// </summary>
        private IEnumerable<byte> ReadResponseValues(IDeviceAccess deviceAccess)
        {
            var moreData = ReadCommand(deviceAccess, 9, 5, 202, "PT_UNSIGNED_CHAR");
            return moreData != null ? moreData.Value as byte[] ?? new byte[9] : new byte[9];
        }

        protected ReadPropertyCommand ReadResponse(IDeviceAccess deviceAccess)
        {
            return ReadCommand(deviceAccess, 1, 5, 201, "PT_UNSIGNED_CHAR");
        }

        /// <summary>
        /// Accepts a reply starting with 0x7F when the expected pattern starts with the byte 0x80.
        /// Otherwise every reply byte must match its pattern token.
        /// </summary>
        private static bool IsValid(DaliCommandDescription description, byte[] rawResponse, string expectedResponse)
        {
            if (rawResponse == null) return false;

            if (rawResponse[0] == 0x7F && ReceivedExpectedCommand(expectedResponse))
            {
                return true;
            }

            return rawResponse.Validate(expectedResponse, description);
        }

        /// <summary>
        /// Both ReadCommand overloads enqueue on the shared TimeDrivenCommandQueue and block until
        /// the command has run, then return the executed command.
        /// </summary>
        protected ReadPropertyCommand ReadCommand(IDeviceAccess deviceAccess, DeviceInfoProperty deviceInfoProperty)
        {
            var command = new ReadPropertyCommand(deviceAccess, deviceInfoProperty);
            TimeDrivenCommandQueue.Instance.Enqueue(command);
            command.WaitForExecution();
            return command;
        }

        /// <summary>
        /// Builds a one-off property at the given object and property id, with index 1, reusing the
        /// operation's property name.
        /// </summary>
        protected ReadPropertyCommand ReadCommand(IDeviceAccess deviceAccess, byte elements, byte objectId, byte propertyId, string eibPropertyDataType)
        {
            var deviceInfoProperty = new DeviceInfoProperty
            {
                EibPropertyDataType = eibPropertyDataType,
                Elements = elements,
                ObjectId = objectId,
                PropertyId = propertyId,
                Index = 1,
                PropertyName = DeviceInfoProperty.Name,
                Name = DeviceInfoProperty.Name
            };
            var command = new ReadPropertyCommand(deviceAccess, deviceInfoProperty);
            TimeDrivenCommandQueue.Instance.Enqueue(command);
            command.WaitForExecution();
            return command;
        }

        /// <summary>
        /// Blocks, like ReadCommand, until the queued write has run.
        /// </summary>
        protected static void WriteCommand(IDeviceAccess deviceAccess, object command, int elements,
            DeviceInfoProperty deviceInfoProperty)
        {
            var commandToWrite = new WritePropertyCommand(deviceAccess, deviceInfoProperty, 0, elements, command);
            TimeDrivenCommandQueue.Instance.Enqueue(commandToWrite);
            commandToWrite.WaitForExecution();
        }

        /// <summary>
        /// The one-off property built here has no name, unlike the one built by ReadCommand.
        /// </summary>
        protected static void WriteCommand(IDeviceAccess deviceAccess, object command, byte elements, byte objectId, byte propertyId, string eibPropertyDataType)
        {
            var deviceInfoProperty = new DeviceInfoProperty
            {
                EibPropertyDataType = eibPropertyDataType,
                Elements = elements,
                ObjectId = objectId,
                PropertyId = propertyId,
                Index = 1
            };
            var commandToWrite = new WritePropertyCommand(deviceAccess, deviceInfoProperty, 0, elements, command);
            TimeDrivenCommandQueue.Instance.Enqueue(commandToWrite);
            commandToWrite.WaitForExecution();
        }

        /// <summary>
        /// 0x7E and 0x7D are the replies that keep both polling loops waiting.
        /// </summary>
        protected bool IsWorkInProgress(int response)
        {
            return response == 0x7E || response == 0x7D;
        }

        /// <summary>
        /// True when the pattern's first token is the literal byte 0x80. expectedResponse must not
        /// be null, because GetTokens splits it.
        /// </summary>
        private static bool ReceivedExpectedCommand(string expectedResponse)
        {
            return expectedResponse.IsFirstToken(new DaliCommandGenerator.Token(DaliCommandGenerator.TokenType.Byte,
                0x80));
        }
    }
}
