/*
 * Writes one property, then reads a list of other properties, handing all the commands to the
 * time-driven command queue as one batch. The calling thread blocks until each command finishes or
 * its wait runs out. The write data comes from the property's comma-separated Data text, and the
 * reads come from the WriteThenReadMultiplePropertiesAccess on the property. The bytes read are
 * joined into one result.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Utils;
using Knx.Bus.Common;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public class WriteThenReadMultiplePropertiesOperation : Operation
    {
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _commandQueue;

        public WriteThenReadMultiplePropertiesOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo, ITimeDrivenCommandQueue<ICommunicationCommand> commandQueue)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
            _commandQueue = commandQueue;
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            // Direct cast; it holds because the factory only builds this operation for this access
            // mode, and any other mode would throw InvalidCastException.
            var writeThenReadMultiplePropertiesAccess = (WriteThenReadMultiplePropertiesAccess)DeviceInfoProperty.PropertiesAccessMode;

            var deviceInfoProperty = DeviceInfoProperty;
            var dataToWrite = deviceInfoProperty.Data.ConvertToByteArray(',');

            var commands = new List<ICommunicationCommand>();

            var writePropertyCommand = new WritePropertyCommand(deviceAccess, deviceInfoProperty, 0, dataToWrite.Length, dataToWrite);

            var readPropertyCommands = new List<ReadPropertyCommand>();

            foreach (var propertyToBeRead in writeThenReadMultiplePropertiesAccess.PropertiesToBeRead)
            {
                readPropertyCommands.Add(new ReadPropertyCommand(deviceAccess, propertyToBeRead, Mode.OneChannel, 0));
            }

            commands.Add(writePropertyCommand);
            commands.AddRange(readPropertyCommands);

            // The write comes first, then the reads in the access mode's order, all enqueued in a
            // single call.
            _commandQueue.Enqueue(commands);

            //wait till command will finish executing
            writePropertyCommand.WaitForExecution(5000);

            List<byte> readValues = new List<byte>();

            // Starts from the write result and keeps the first failure, so the result reported is
            // Success only if the write and every read succeed; with no properties to read the
            // value is empty.
            var readResult = writePropertyCommand.Result;
            foreach (var readPropertyCommand in readPropertyCommands)
            {
                readPropertyCommand.WaitForExecution(5000);
                if (readResult == ExecutionResult.Success)
                {
                    readResult = readPropertyCommand.Result;
                }
                // Bytes are appended in read order; for example, reads yielding 2 and 3 bytes give
                // a 5-byte value. A failed read adds none.
                readValues.AddRange(readPropertyCommand.Value.ConvertToByteArray() ?? new byte[0]);
            }
            return new[] { new OperationResult(DeviceInfoProperty, readValues.ToArray(), readResult) };
        }
    }
}
