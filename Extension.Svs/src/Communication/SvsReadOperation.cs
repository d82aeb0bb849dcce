/*
 * Reads one device property through the shared command queue and returns its value, or null when
 * that value matches a busy pattern. The pattern depends on the property name: for PID_STORAGE it
 * is a double whose eight bytes are all 255, and for PID_SUM it is an int array with any element
 * equal to 65535. A null value counts as busy for every property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;

namespace lanleLor.Svs.Communication
{
    public class SvsReadOperation : Operation
    {
        public SvsReadOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            var results = new List<OperationResult>();
            var readCommand = new ReadPropertyCommand(deviceAccess, DeviceInfoProperty, Mode.Normal, 0);
            TimeDrivenCommandQueue.Instance.Enqueue(readCommand);
            readCommand.WaitForExecution(5000);

            int timeout = 0;
            object tempValue;
            // Each pass after the first issues the read again, so a busy value is retried for up to
            // four passes, while a value that is not busy ends the loop.
            do
            {
                if (timeout > 0)
                {
                    readCommand = new ReadPropertyCommand(deviceAccess, DeviceInfoProperty, Mode.Normal, 0);
                    TimeDrivenCommandQueue.Instance.Enqueue(readCommand);
                    readCommand.WaitForExecution(5000);
                }
                tempValue = readCommand.Value;
                timeout++;
            }
            while (IsBusyPattern(tempValue) && timeout < 4);

            // A value still busy after four passes is replaced with null, but the command's status is
            // still reported.
            if (IsBusyPattern(tempValue))
            {
                tempValue = null;
            }

            results.Add(new OperationResult(DeviceInfoProperty, tempValue, readCommand.Result));
            return results;
        }

        private bool IsBusyPattern(object obj)
        {
            if (obj == null)
            {
                return true;
            }

            bool result = false;
            if (DeviceInfoProperty.PropertyName == "PID_STORAGE")
            {
                // Values that are not doubles are tested as 0d, whose bytes are all zero, so they
                // never count as busy here.
                result = BitConverter.GetBytes(obj is double ? (double)obj : 0d).All(i => i == 255);
            }
            var sums = obj as int[];
            if (DeviceInfoProperty.PropertyName == "PID_SUM" && sums != null)
            {
                result = sums.Any(i => i == 65535);
            }
            return result;
        }
    }
}
