/*
 * Performs an indirect analog-input read. It writes the request bytes parsed from the property's
 * comma-separated Data to the device, then polls the same property with direct reads. Polling
 * stops when the reply no longer signals "in progress" or after three reads. Every command goes
 * through the shared time-driven queue and is awaited before the next one is queued, so the write
 * always completes before any read starts.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Operations
{
    public class AnalogInputIndirectReadOperation : Operation
    {
        private const int LimitForReadFailures = 3;
        private const byte CommandInProgress = 0x7E;
        private const byte SuccessCode = 0x80;
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _timeDrivenCommandQueue;

        public AnalogInputIndirectReadOperation(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {

            _timeDrivenCommandQueue = timeDrivenCommandQueue;
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            var results = new List<OperationResult>();
            // The first parsed byte is the command id that the reply code is checked against
            // later; the whole array is written, starting at offset 0.
            var byteArray = ArrayUtils.ConvertToByteArray(DeviceInfoProperty.Data, ',');
            var commandId = byteArray[0];
            var writeCommand = new WritePropertyCommand(deviceAccess, DeviceInfoProperty, 0, byteArray.Length, byteArray);
            _timeDrivenCommandQueue.Enqueue(writeCommand);
            writeCommand.WaitForExecution();
            var reads = 0;
            var executionResult = ExecutionResult.Success;
            int[] result = null;
            // The loop ends on a null reply, on a first reply byte other than 0x7E, or after three
            // reads. If all three replies are 0x7E, the last one is kept and then rejected by the
            // success check.
            do
            {
                var readCommand = new ReadPropertyCommand(deviceAccess, DeviceInfoProperty, Mode.Direct);
                _timeDrivenCommandQueue.Enqueue(readCommand);
                readCommand.WaitForExecution();
                executionResult = readCommand.Result;
                if (readCommand.Value == null)
                    break;

                result = ArrayUtils.ConvertToIntArray(readCommand.Value);
                if (!IsInProgress(result[0]))
                    break;

            } while (++reads < LimitForReadFailures);


            // Example: command id 0x05 succeeds only with reply code 0x85. Any other code, or no
            // reply, gives a null value, while the execution result of the last read is still
            // reported.
            if (result == null || !IsSuccess(result[0], commandId))
                result = null;

            results.Add(new OperationResult(DeviceInfoProperty, result, executionResult));
            return results;
        }

        private bool IsSuccess(int returnCode, int commandId)
        {
            return (returnCode - commandId) == SuccessCode;
        }

        private static bool IsInProgress(int value)
        {
            return value == CommandInProgress;
        }
    }
}
