/*
 * Reads an analog input in two steps. The request bytes come from the property's comma-separated
 * Data and are written to the device property. The same property is then polled until the device
 * stops reporting CommandInProgress. The first request byte is the command id, and a reply counts
 * as successful only when its first value equals that id plus SuccessCode. Each bus command goes
 * through the shared time-driven queue, and each is awaited for up to 5000 ms before the next one
 * is built.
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
        public AnalogInputIndirectReadOperation(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
            _timeDrivenCommandQueue = timeDrivenCommandQueue;
        }

        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _timeDrivenCommandQueue;
        /// <summary>
        /// Caps the number of in-progress replies tolerated before polling gives up.
        /// </summary>
        private const int LimitForReadFailures = 3;
        private const byte CommandInProgress = 126;
        private const byte SuccessCode = 128;

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            var results = new List<OperationResult>();

            var dataToSend = ArrayUtils.ConvertToByteArray(DeviceInfoProperty.Data, ',');
            // The id is kept so that the reply can later be compared against it.
            byte commandId = dataToSend[0];

            //first write data to request
            var writeCommand = new WritePropertyCommand(deviceAccess, this.DeviceInfoProperty, 0, dataToSend.Length,
                dataToSend);
            _timeDrivenCommandQueue.Enqueue(writeCommand);

            writeCommand.WaitForExecution(5000);

            int failures = 0;
            ExecutionResult result = ExecutionResult.PhysicalBusError;
            int[] command = null;
            // At most LimitForReadFailures reads are made. Only an in-progress reply counts toward
            // the limit; a null value or any other first value ends the loop at once.
            while (failures < LimitForReadFailures)
            {
                ReadPropertyCommand readCommand = new ReadPropertyCommand(deviceAccess, this.DeviceInfoProperty, lanleLor.Communication.Commands.Mode.RealTime, 0);
                _timeDrivenCommandQueue.Enqueue(readCommand);

                readCommand.WaitForExecution(5000);
                result = readCommand.Result;
                // On a null value the loop stops, and the value from an earlier in-progress read,
                // if any, is still in command.
                if (readCommand.Value == null)
                    break;

                
                command = ArrayUtils.ConvertToIntArray(readCommand.Value);
                if (!IsInProgress(command[0]))
                    break;

                failures++;
            }
            // Example: id 3 with a reply of 131 gives 131 - 3 = 128, so the reply is kept. After
            // three in-progress replies the first value is 126, which can never pass with a byte
            // id, so the value becomes null while the last read's status is still reported.
            if (command == null || !IsSuccess(command[0], commandId))
                command = null;

            results.Add(new OperationResult(DeviceInfoProperty, command, result));

            return results;
        }

        bool IsSuccess(int returnCode, int commandId)
        {
            return (returnCode - commandId) == SuccessCode;
        }

        static bool IsInProgress(int value)
        {
            return value == CommandInProgress;
        }
    }
}
