/*
 * Runs one lighting-bus command against the bus device and waits for its answer. Write picks a
 * two-step or four-step exchange from the shared static CommunicationMode, retries it, and checks
 * the reply against the property's Response pattern. Both exchanges write with
 * WritePropertyCommand and then poll with ReadPropertyCommand through the shared
 * TimeDrivenCommandQueue, sleeping half a second while the status byte is 125 or 126. The static
 * channel, device, mode and IsInitialized flag are shared by every operation; a configuration
 * write sets the first three, and any DisconnectEvent clears IsInitialized, which stops the loops
 * and makes Write return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;

using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;

// ReSharper disable StringLiteralTypo

namespace lanleLor.Talmevio.Communication.Operations
{
    public abstract class DaliOperationBase : Operation
    {
        /// <summary>
        /// Signature shared by TwoStepsWrite and FourStepsWrite, so Write can run either exchange
        /// inside the same retry loop.
        /// </summary>
        private delegate OperationResult WriteToDevice(IDeviceAccess deviceAccess, byte[] command, DeviceInfoProperty property, double delay);

        /// <summary>
        /// TwoSteps writes the whole command to the operation's own property and reads the reply
        /// back from it. FourSteps writes the parameters and the command byte to two separate
        /// properties of object 5 and reads the reply from them.
        /// </summary>
        protected enum CommunicationModes
        {
            TwoSteps,
            FourSteps,
        }

        private WriteToDevice _writeToDevice;

        /// <summary>
        /// Static, so one configuration write changes the exchange for every operation; it is set
        /// from byte 2 of the configuration command.
        /// </summary>
        protected static CommunicationModes CommunicationMode;

        /// <summary>
        /// 300 seconds; limits each poll loop in either exchange, through IsTimeout.
        /// </summary>
        protected readonly TimeSpan WriteTimeout;

        /// <summary>
        /// 60 seconds; it is checked only between retry attempts in Write, so a single attempt can
        /// still poll for up to WriteTimeout.
        /// </summary>
        private readonly TimeSpan _commandTimeout;

        /// <summary>
        /// Shared by all operations. When false, Write returns ExecutionResult.Nothing without
        /// touching the device, and running poll loops stop at their next check.
        /// </summary>
        protected static bool IsInitialized;

        protected IEventAggregator EventAggregator
        {
            get;
        }

        /// <summary>
        /// Fills ch tokens, and is the single parameter byte of non-information commands; set from
        /// byte 1 of the configuration command.
        /// </summary>
        protected static byte DaliChannel { get; set; }

        /// <summary>
        /// Fills dev tokens in built commands; set from byte 3 of the configuration command.
        /// </summary>
        protected static byte Device { get; set; }

        private static IEventAggregator _disconnectSubscribedAggregator;

        protected DaliOperationBase(IOperationRequest operationRequest, DeviceInfo deviceInfo, IEventAggregator eventAggregator)
            : base(deviceInfo, operationRequest.DeviceInfoProperty, operationRequest.Value)
        {
            EventAggregator = eventAggregator;
            WriteTimeout = TimeSpan.FromSeconds(300);
            _commandTimeout = TimeSpan.FromSeconds(60);
            // One subscription is added per aggregator, and any disconnect resets the flag for
            // every operation.
            if (!ReferenceEquals(_disconnectSubscribedAggregator, eventAggregator))
            {
                _disconnectSubscribedAggregator = eventAggregator;
                EventAggregator.GetEvent<DisconnectEvent>().Subscribe(e => IsInitialized = false);
            }
        }

        /// <summary>
        /// The do-while test retryCount++ &lt; 3 lets the body run at most four times. A matching
        /// reply returns Success. Passing the 60-second limit or a disconnect returns an empty
        /// Nothing result. After four misses the last result is returned, and a Management cause is
        /// turned into an Error with a localized message.
        /// </summary>
        protected OperationResult Write(IDeviceAccess deviceAccess, double delay, DeviceInfoProperty property,
            byte[] command)
        {
            if (!IsInitialized)
            {
                return new OperationResult(property, null, ExecutionResult.Nothing);
            }

            // Read on every call, so a mode set by a later configuration command also applies to
            // operations that already exist.
            _writeToDevice = CommunicationMode == CommunicationModes.TwoSteps ? (WriteToDevice)TwoStepsWrite : FourStepsWrite;

            var retryCount = 0;

            var startTime = DateTime.Now;
            OperationResult result;

            do
            {
                result = _writeToDevice(deviceAccess, command, property, delay);
                // The channel and device are set here, so ch and dev tokens in the response
                // pattern match the configured values.
                var description = new DaliCommandDescription
                {
                    Channel = DaliChannel,
                    Device = Device,
                    Command = command
                };
                // A null reply value, as after a failed read, is never valid and leads to another
                // attempt.
                if (IsValid(description, result.Value as byte[], property.Response))
                {
                    result.Result = ExecutionResult.Success;
                    return result;
                }

                if (DateTime.Now - startTime > _commandTimeout || !IsInitialized)
                {
                    return OperationResult.GetEmpty(property, OperationResultFailCause.None, ExecutionResult.Nothing);
                }
            } while (retryCount++ < 3);

            if (result.FailCause == OperationResultFailCause.Management)
            {
                result.CustomMessageInCaseOfError = Extension.DALI.Localization.LocalizableStrings.Messages[@"PleaseUseTheSoftwareApplication"].ToString();
                result.Result = ExecutionResult.Error;
            }

            return result;
        }

        /// <summary>
        /// Writes the full command to the operation's property, then rereads that property every
        /// half second while its first byte is 125 or 126. A failed read ends the loop with
        /// unknownResponse at 0 and possibly a null value, which Write then rejects. A first byte
        /// of 129 publishes DaliCommandUnknownEvent and returns a Management error; running past
        /// WriteTimeout returns Timeout with HardwareAssertion.
        /// </summary>
        private OperationResult TwoStepsWrite(IDeviceAccess deviceAccess, byte[] command, DeviceInfoProperty property,
            double delay)
        {
            WriteCommand(deviceAccess, command, delay);

            ReadPropertyCommand responseCommand = null;

            var startTime = DateTime.Now;
            byte unknownResponse = 0;

            while (IsInitialized && !IsTimeout(startTime) && TryGetResponseInTwoStepsMode(deviceAccess, out responseCommand, out unknownResponse) && IsWorkInProgress(unknownResponse))
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(.5));
            }

            if (IsCommandUnknown(unknownResponse))
            {
                EventAggregator.GetEvent<DaliCommandUnknownEvent>().Publish(property.Name);
                return OperationResult.GetEmpty(property, OperationResultFailCause.Management, ExecutionResult.Error);
            }

            return !IsTimeout(startTime)
                ? new OperationResult(property, responseCommand?.Value, ExecutionResult.Success)
                : new OperationResult(property, null, ExecutionResult.InProgress)
                {
                    FailCause = OperationResultFailCause.HardwareAssertion,
                    Result = ExecutionResult.Timeout
                };
        }

        /// <summary>
        /// Polls the one-byte status of property 201 every half second while it is 125 or 126. A
        /// timeout then gives an empty HardwareAssertion result, and 129 gives
        /// DaliCommandUnknownEvent plus a Management cause. Otherwise the result is the status byte
        /// followed by the nine bytes of property 202, marked InProgress; Write decides success by
        /// validating it.
        /// </summary>
        private OperationResult FourStepsWrite(IDeviceAccess deviceAccess, byte[] command, DeviceInfoProperty property,
            double delay)
        {
            WriteCommand(deviceAccess, command, delay);

            byte response;
            var startTime = DateTime.Now;
            // The read comes first, so at least one status read always happens. A failed read sets
            // response to 0, which ends the loop and counts as neither busy nor unknown.
            while (TryGetResponseInFourStepsMode(deviceAccess, out response)
                    && IsWorkInProgress(response)
                    && !IsTimeout(startTime)
                    && IsInitialized)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(.5));
            }

            if (IsTimeout(startTime))
            {
                return OperationResult.GetEmpty(property, OperationResultFailCause.HardwareAssertion,
                    ExecutionResult.Nothing);
            }

            if (IsCommandUnknown(response))
            {
                EventAggregator.GetEvent<DaliCommandUnknownEvent>().Publish(property.Name);
                return OperationResult.GetEmpty(property, OperationResultFailCause.Management,
                    ExecutionResult.Nothing);
            }

            // A failed parameter read appends nine zeros, so the array is always ten bytes long.
            var values = new[] { response }.Concat(ReadResponseValues(deviceAccess));

            return new OperationResult(property, values.ToArray(),
                ExecutionResult.InProgress);
        }

        private static bool IsCommandUnknown(int response)
        {
            return response == 129;
        }

        protected bool IsTimeout(DateTime startTime)
        {
            return DateTime.Now - startTime > WriteTimeout;
        }

        /// <summary>
        /// Returns false with result 0 when the read fails, the value is not a byte array or is
        /// empty, or the bus is no longer initialized.
        /// </summary>
        private bool TryGetResponseInFourStepsMode(IDeviceAccess deviceAccess, out byte result)
        {
            var response = ReadResponse(deviceAccess);

            result = 0;
            if (response == null || response.Value == null || !IsInitialized)
            {
                return false;
            }

            var responseCommand = response.Value as byte[];
            if (responseCommand == null || responseCommand.Length < 1)
            {
                return false;
            }

            result = responseCommand[0];
            return true;
        }

        /// <summary>
        /// responseCommand is the first byte of the property's value, or 0 when the read fails, the
        /// value is not a byte array, or the bus is disconnected.
        /// </summary>
        private bool TryGetResponseInTwoStepsMode(IDeviceAccess deviceAccess, out ReadPropertyCommand response,
            out byte responseCommand)
        {
            response = ReadCommand(deviceAccess, DeviceInfoProperty);
            if (response == null || response.Value == null || !(response.Value is byte[]) || !IsInitialized)
            {
                responseCommand = 0;
                return false;
            }

            var result = (byte[])response.Value;
            responseCommand = result[0];
            return true;
        }

        /// <summary>
        /// Two-step mode writes all bytes as 10 elements; four-step mode writes the parameters
        /// before the command byte. The delay, in seconds, is slept after the write and before
        /// polling starts.
        /// </summary>
        private void WriteCommand(IDeviceAccess deviceAccess, byte[] command, double delay)
        {
            if (CommunicationMode == CommunicationModes.TwoSteps)
            {
                WriteCommand(deviceAccess, command, 10, DeviceInfoProperty);
            }
            else
            {
                WriteCommandParameters(deviceAccess, command);
                WriteCommand(deviceAccess, command[0]);
            }
            
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(delay));
        }

        /// <summary>
        /// Writes every byte after the first to property 202 of object 5, with one element per
        /// byte; a 10-byte command gives 9 elements. Derived operations can override this to send
        /// different parameters.
        /// </summary>
        protected virtual void WriteCommandParameters(IDeviceAccess deviceAccess, byte[] command)
        {
            var commandParameters = command.Skip(1).ToArray();
            WriteCommand(deviceAccess, commandParameters, (byte)commandParameters.Length, 5, 202, "PT_UNSIGNED_CHAR");
        }

        private static void WriteCommand(IDeviceAccess deviceAccess, byte command)
        {
            WriteCommand(deviceAccess, command, 1, 5, 201, "PT_UNSIGNED_CHAR");
        }

        private IEnumerable<byte> ReadResponseValues(IDeviceAccess deviceAccess)
        {
            // Reads nine bytes from property 202; if the read fails or the value is not a byte
            // array, nine zero bytes are returned.
            var parmamsResponse = ReadCommand(deviceAccess, 9, 5, 202, "PT_UNSIGNED_CHAR");
            return parmamsResponse?.Value as byte[] ?? new byte[9];
        }

        protected ReadPropertyCommand ReadResponse(IDeviceAccess deviceAccess)
        {
            return ReadCommand(deviceAccess, 1, 5, 201, "PT_UNSIGNED_CHAR");
        }

        /// <summary>
        /// A reply is valid if its first byte is 127 while the pattern starts with byte 0x80, or if
        /// its bytes match the pattern token by token. With pattern '0x80, ch', a reply starting
        /// with 127 passes on the first rule, whatever follows.
        /// </summary>
        private static bool IsValid(DaliCommandDescription description, byte[] rawResponse, string expectedResponse)
        {
            if (rawResponse == null)
            {
                return false;
            }

            return rawResponse[0] == 127 && ReceivedExpectedCommand(expectedResponse)
                   || rawResponse.Validate(expectedResponse, description);
        }

        /// <summary>
        /// Blocks with a 5000 limit and returns the command even if it did not complete, so callers
        /// check Value for null.
        /// </summary>
        protected ReadPropertyCommand ReadCommand(IDeviceAccess deviceAccess, DeviceInfoProperty deviceInfoProperty)
        {
            var readCommand = new ReadPropertyCommand(deviceAccess, deviceInfoProperty, Mode.A, 0);
            TimeDrivenCommandQueue.Instance.Enqueue(readCommand);
            readCommand.WaitForExecution(5000);

            return readCommand;
        }

        /// <summary>
        /// Builds a temporary descriptor with index 1, named after the operation's property, and
        /// reads it like the overload above.
        /// </summary>
        protected ReadPropertyCommand ReadCommand(IDeviceAccess deviceAccess, byte elements, byte objectId,
            byte propertyId, string eibPropertyDataType)
        {
            var deviceInfoProperty = new DeviceInfoProperty
            {
                EibPropertyDataType = eibPropertyDataType,
                Elements = elements,
                ObjectId = objectId,
                PropertyId = propertyId,
                Index = 1,
                // ReSharper disable once PossibleNullReferenceException
                PropertyName = DeviceInfoProperty.Name,
                Name = DeviceInfoProperty.Name
            };

            var readCommand = new ReadPropertyCommand(deviceAccess, deviceInfoProperty, Mode.A, 0);
            TimeDrivenCommandQueue.Instance.Enqueue(readCommand);
            readCommand.WaitForExecution(5000);

            return readCommand;
        }

        /// <summary>
        /// Returns nothing, so a failed write shows only in the reads that follow.
        /// </summary>
        protected static void WriteCommand(IDeviceAccess deviceAccess, object command, int elements,
            DeviceInfoProperty deviceInfoProperty)
        {
            var writeCommand = new WritePropertyCommand(deviceAccess, deviceInfoProperty, 0, elements, lanleLor.Utils.ArrayUtils.ConvertToByteArray(command));
            TimeDrivenCommandQueue.Instance.Enqueue(writeCommand);
            writeCommand.WaitForExecution(5000);
        }

        protected static void WriteCommand(IDeviceAccess deviceAccess, object command, byte elements,
            byte objectId, byte propertyId, string eibPropertyDataType)
        {
            var deviceInfoProperty = new DeviceInfoProperty
            {
                EibPropertyDataType = eibPropertyDataType,
                Elements = elements,
                ObjectId = objectId,
                PropertyId = propertyId,
                Index = 1
            };

            var writeCommand = new WritePropertyCommand(deviceAccess, deviceInfoProperty, 0, elements, lanleLor.Utils.ArrayUtils.ConvertToByteArray(command));
            TimeDrivenCommandQueue.Instance.Enqueue(writeCommand);
            writeCommand.WaitForExecution(5000);
        }

        /// <summary>
        /// The status bytes that keep both poll loops waiting.
        /// </summary>
        protected bool IsWorkInProgress(int response)
        {
            return response == 126 || response == 125;
        }

        /// <summary>
        /// Tests only the first token of the pattern; IsValid pairs it with the 127 reply byte.
        /// </summary>
        private static bool ReceivedExpectedCommand(string expectedResponse)
        {
            return expectedResponse.IsFirstToken(new DaliCommandGenerator.Token(DaliCommandGenerator.TokenType.Byte, 128));
        }
    }
}
