/*
 * Sends a fixed list of property writes to one device in the given order. Each write goes through
 * the shared TimeDrivenCommandQueue.Instance and is waited on before the next is queued, and the
 * whole run reports a single result.
 */
namespace lanleLor.Fca.Communication.Operations
{
    using global::lanleLor.Communication.Commands;
    using global::lanleLor.Communication.Operations;
    using System;
    using System.Collections.Generic;

    using lanleLor.Base;
    using lanleLor.Base.Interfaces.Communication;
    using lanleLor.Communication;

    public class OperateOnOutputOperation : Operation
    {
        /// <summary>
        /// Pairs of target property and payload; the enumerable is walked once per Execute.
        /// </summary>
        private readonly IEnumerable<Tuple<DeviceInfoProperty, byte[]>> _telegrams;

        public OperateOnOutputOperation(IEnumerable<Tuple<DeviceInfoProperty, byte[]>> telegrams)
            : base(null, null)
        {
            _telegrams = telegrams;
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            // Stays Successful only when the list is empty. Otherwise it ends as the result of the
            // last telegram, since each pass overwrites it and no result stops the loop.
            var exeRes = ExecutionResult.Successful;
            foreach (var telegram in _telegrams)
            {
                var writeCommand = new WritePropertyCommand(deviceAccess, telegram.Item1, 0, telegram.Item2.Length, telegram.Item2);
                TimeDrivenCommandQueue.Instance.Enqueue(writeCommand);
                
                writeCommand.WaitForExecution(5000);
                exeRes = writeCommand.Result;
            }

            return new List<IOperationResult>()
            {
                new OperationResult(DeviceInfoProperty, null, exeRes)
            };
        }

        public override string Name
        {
            get { return DeviceInfoProperty.Name; }
        }
    }
}
