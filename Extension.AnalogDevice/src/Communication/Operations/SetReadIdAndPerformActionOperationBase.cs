/*
 * Runs a two-step device exchange shared by its subclasses. A subclass-supplied payload is written
 * to a subclass-supplied configuration property, and then the request's own property is read back
 * to see the outcome. Execute first asks the subclass for both, then queues the write and the read
 * on the shared time-driven queue, waiting up to 5000 ms for each in turn. The read-back value is
 * compared with the command id in the payload, and a mismatch is logged. Either way, one
 * OperationResult carrying the read value and its status is returned.
 */
using System;
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;
using lanleLor.Base.Logger;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Operations
{
    /// <summary>
    /// Base class for operations involving writing of configuration data usable for multiple tasks on the device.
    /// Base implementation of Execute method is written, to avoid code duplication.
    /// </summary>
    public abstract class SetReadIdAndPerformActionOperationBase : Operation
    {
        /// <summary>
        /// Shared with subclasses so that their configuration properties use the same data-type and
        /// channel-awareness strings.
        /// </summary>
        protected const string PT_UNSIGNED_CHAR_TYPE = "PT_UNSIGNED_CHAR";
        protected const string NoChannels = "NoChannels";
        protected readonly Logger Logger = Logger.GetLogger();
        private const byte SuccessCode = 128;
        private const byte CommandNotConfigured = 130;

        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _timeDrivenCommandQueue;
        /// <summary>
        /// Each Execute call overwrites these fields, so they always refer to the latest exchange.
        /// </summary>
        private WritePropertyCommand _writeCommand;
        private ReadPropertyCommand _readCommand;


        /// <summary>
        /// Gets configuration data for specific implementation.
        /// </summary>
        /// <returns>Configuration data to be written.</returns>
        public abstract object GetConfigurationData();

        /// <summary>
        /// Gets configuration property for specific implementation.
        /// </summary>
        /// <returns>Configuration property.</returns>
        public abstract DeviceInfoProperty GetConfigurationProperty();

        protected SetReadIdAndPerformActionOperationBase(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
            _timeDrivenCommandQueue = timeDrivenCommandQueue;
       }

        /// <summary>
        /// Executes operation: writes appropriate configuration to the configuration property and reads the operation property to confirm data has been sucessfully written.
        /// Generic part of exectution separeated from individual implementations.
        /// Specific implementations must provide data & configuration property to perform the operation.
        /// </summary>
        /// <param name="deviceAccess">Device access.</param>
        /// <param name="channel">Channel to execute the operation for.</param>
        /// <param name="timerRates">not used at the moment</param>
        public override System.Collections.Generic.IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            var configData = GetConfigurationData();
            var configProperty = GetConfigurationProperty();

            // The count comes from the payload. A byte array writes all of its bytes, and any
            // non-array object counts as one element.
            _writeCommand = new WritePropertyCommand(deviceAccess, configProperty, 0, GetConfigurationDataLength(configData), (byte[])configData);
            _timeDrivenCommandQueue.Enqueue(_writeCommand);
            _writeCommand.WaitForExecution(5000);

            // The outcome is read from the request's property, not from the configuration property
            // just written.
            _readCommand = new ReadPropertyCommand(deviceAccess, DeviceInfoProperty, lanleLor.Communication.Commands.Mode.RealTime, 0);
            _timeDrivenCommandQueue.Enqueue(_readCommand);
            _readCommand.WaitForExecution(5000);

            // A failed check only adds a log entry showing both byte sequences. The returned
            // result is built the same way on both paths, so callers see the outcome only through
            // the value and status.
            if (!CheckCommandId(configData, ArrayUtils.ConvertToByteArray(_readCommand.Value)))
            {
                Logger.LogError("Execution of command {0} ({1}) has failed. Result: {2}",
                                DeviceInfoProperty.Name, Renderer.Render(configData, true, ",", true),
                                Renderer.Render(_readCommand.Value, true, ",", true));
                return new IOperationResult[]
                           {
                               new OperationResult(DeviceInfoProperty, _readCommand.Value, _readCommand.Result)
                           };
            }

            return new IOperationResult[]
                       {
                           new OperationResult(DeviceInfoProperty, _readCommand.Value, _readCommand.Result)
                       };
        }

        /// <summary>
        /// Exposes the request property's name, the same name used in the failure log.
        /// </summary>
        public string Name
        {
            get { return DeviceInfoProperty.Name; }
        }

        /// <summary>
        /// Checks if result conforms with expected value.
        /// Result must be 128 + Id of the command written to the device.
        /// </summary>
        /// <param name="configurationData">Sent configuration data.</param>
        /// <param name="result">Received result.</param>
        /// <returns>Returns true if result conforms with expected value, false otherwise.</returns>
        private bool CheckCommandId(object configurationData, byte[] result)
        {
            var arr = configurationData as byte[];

            // Payloads that are not byte arrays, or that hold fewer than two bytes as in the
            // single-id SetConf case, are not checked and count as success.
            if (arr == null)
                return true;
            if (arr.Length < 2)
                return true;
            if (result == null || result.Length == 0)
                return false;

            var commandId = arr[0];
            // Example: id 5 expects a first reply byte of 133. A reply starting with 5 gives -123
            // and fails.
            return (result[0] - commandId) == SuccessCode;
        }
        private int GetConfigurationDataLength(object configurationData)
        {
            // Any Array reports its element count. Other objects, including a single boxed value,
            // count as 1.
            Array arr = configurationData as Array;

            if (arr != null)
                return arr.Length;

            return 1;
        }
    }
}
