/*
 * Common part of the property commands: Execute runs the exchange on the queue's thread, records
 * the result and releases whoever waits in WaitForExecution. An exception from the device access
 * is recorded as an Error result (and logged); no answer in time is a Timeout.
 */
using System;
using System.Threading;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;

namespace lanleLor.Communication.Commands
{
    public abstract class CommunicationCommandBase : ICommunicationCommand
    {
        private static readonly Logger Log = Logger.GetLogger();
        private readonly ManualResetEventSlim _executed = new ManualResetEventSlim(false);

        protected CommunicationCommandBase(IDeviceAccess deviceAccess, DeviceInfoProperty deviceInfoProperty)
        {
            DeviceAccess = deviceAccess;
            DeviceInfoProperty = deviceInfoProperty;
            Result = ExecutionResult.InProgress;
        }

        protected IDeviceAccess DeviceAccess { get; }

        public DeviceInfoProperty DeviceInfoProperty { get; }

        public ExecutionResult Result { get; private set; }

        public object Value { get; protected set; }

        public void Execute()
        {
            try
            {
                ExecuteOnDevice();
                Result = ExecutionResult.Success;
            }
            catch (TimeoutException)
            {
                Result = ExecutionResult.Timeout;
            }
            catch (Exception e)
            {
                Log.LogError(e, "Command on {0} failed", DeviceInfoProperty?.Name);
                Result = ExecutionResult.Error;
            }
            _executed.Set();
        }

        /// <summary>
        /// Ends the command without running it (e.g. when the queue is cleared).
        /// </summary>
        public void Cancel(ExecutionResult result)
        {
            Result = result;
            _executed.Set();
        }

        protected abstract void ExecuteOnDevice();

        public bool WaitForExecution()
        {
            return WaitForExecution(5000);
        }

        public bool WaitForExecution(int timeoutInMilliseconds)
        {
            if (_executed.Wait(timeoutInMilliseconds))
                return true;
            Result = ExecutionResult.Timeout;
            return false;
        }
    }
}
