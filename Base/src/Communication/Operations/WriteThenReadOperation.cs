/*
 * Writes a property and then reads the property named by its WriteAndThenReadAccess. The two
 * commands are queued one after the other on the time-driven queue, and the thread blocks on each.
 * The read's value is returned, with the write's result when the write failed and the read's
 * result otherwise.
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
    public class WriteThenReadOperation : Operation
    {
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _commandQueue;

        public WriteThenReadOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo, ITimeDrivenCommandQueue<ICommunicationCommand> commandQueue)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
            _commandQueue = commandQueue;
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            var propertyToBeRead = ((WriteAndThenReadAccess)DeviceInfoProperty.PropertiesAccessMode).ReadProperty;

            var deviceInfoProperty = DeviceInfoProperty;
            var dataToWrite = deviceInfoProperty.Data.ConvertToByteArray(',');
            var writePropertyCommand = new WritePropertyCommand(deviceAccess, deviceInfoProperty, 0, dataToWrite.Length, dataToWrite);

            // The write is queued and awaited alone, so the read is created and queued only after
            // the write has finished or its wait of 5000 has run out.
            _commandQueue.Enqueue(writePropertyCommand);

            //wait till command will finish executing
            writePropertyCommand.WaitForExecution(5000);

            var readPropertyCommand = new ReadPropertyCommand(deviceAccess, propertyToBeRead, Mode.OneChannel, 0);

            _commandQueue.Enqueue(readPropertyCommand);
            readPropertyCommand.WaitForExecution(5000);

            return new[] { new OperationResult(DeviceInfoProperty, readPropertyCommand.Value, writePropertyCommand.Result == ExecutionResult.Success ? readPropertyCommand.Result : writePropertyCommand.Result) };
        }
    }
}
