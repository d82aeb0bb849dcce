/*
 * Writes the operation's value to a device property, then reads the property back and returns the
 * read-back value and status as its only result. Both commands go through the shared time-driven
 * queue, and each is awaited for up to 5000 before the next step starts.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;
using lanleLor.Utils;


namespace lanleLor.Svs.Communication
{
    public class SvsWriteOperation : Operation
    {
        public SvsWriteOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int index, double timerRate)
        {
            // All elements are written starting at index 0, with the element count taken from the
            // property description.
            var command = new WritePropertyCommand(deviceAccess, DeviceInfoProperty, 0, (int)DeviceInfoProperty.Elements, Value.ConvertToByteArray());
            TimeDrivenCommandQueue.Instance.Enqueue(command);
            command.WaitForExecution(5000);

            var readCommand = new ReadPropertyCommand(deviceAccess, DeviceInfoProperty, Mode.Normal, 0);
            TimeDrivenCommandQueue.Instance.Enqueue(readCommand);
            readCommand.WaitForExecution(5000);
            // The result reflects the read and not the write, so a failed write shows only in the
            // value read back.
            var result = new OperationResult(DeviceInfoProperty, readCommand.Value, readCommand.Result);

            return new[] { result };
        }
    }
}
