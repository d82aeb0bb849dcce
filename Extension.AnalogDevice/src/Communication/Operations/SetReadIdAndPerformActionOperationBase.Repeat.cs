/*
 * Template for operations that first write a configuration value to a device property and then
 * read back the requested property. Execute asks the subclass for the data and the target
 * property, writes them through the shared time-driven queue and waits. It then queues a direct
 * read of the request's own property and waits again. When the written data is a byte array of two
 * or more bytes, its first byte is a command id, and the reply's first byte must equal that id
 * plus 0x80. A mismatch is logged as an error; in both cases the read value and result are
 * returned as one operation result.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;
using lanleLor.Log;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Operations
{
   public abstract class SetReadIdAndPerformActionOperationBase : Operation
    {
        /// <summary>
        /// Subclasses use these to describe the configuration property they write to.
        /// </summary>
        protected const string PT_UNSIGNED_CHAR_TYPE = "PT_UNSIGNED_CHAR";
        protected const string NoChannels = "NoChannels";
        private const byte SuccessCode = 0x80;
        private const byte CommandNotConfigured = 0x82;
        private readonly ITimeDrivenCommandQueue<ICommunicationCommand> _timeDrivenCommandQueue;
        private WritePropertyCommand _writeCommand;
        private ReadPropertyCommand _readCommand;
        protected readonly Logger Logger = Logger.GetLogger();
       
        protected SetReadIdAndPerformActionOperationBase(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue,
       IOperationRequest operationRequest, DeviceInfo deviceInfo) : base(deviceInfo, operationRequest.DeviceInfoProperty)
        {
            _timeDrivenCommandQueue = timeDrivenCommandQueue;
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            var configurationData = GetConfigurationData();
            var configurationProperty = GetConfigurationProperty();
            // The write length is the element count when the payload is an array and 1 for
            // anything else, so a scalar payload is written as a single element.
            _writeCommand = new WritePropertyCommand(deviceAccess, configurationProperty, 0, GetConfigurationDataLength(configurationData), configurationData);
            _timeDrivenCommandQueue.Enqueue(_writeCommand);
            _writeCommand.WaitForExecution();

            _readCommand = new ReadPropertyCommand(deviceAccess, DeviceInfoProperty, Mode.Direct);
            _timeDrivenCommandQueue.Enqueue(_readCommand);
            _readCommand.WaitForExecution();
            if (!CheckCommandId(configurationData, _readCommand.Value == null ? null : ArrayUtils.ConvertToByteArray(_readCommand.Value)))
            {
                // Both payload and reply are logged as comma-separated hex, so the failing command
                // id can be compared by eye.
                Logger.LogError("Execution of command {0} ({1}) has failed. Result: {2}", DeviceInfoProperty.Name, Renderer.Render(configurationData, true, ",", true), Renderer.Render(_readCommand.Value, true, ",", true));
                return new IOperationResult[] { new OperationResult(DeviceInfoProperty, _readCommand.Value, _readCommand.Result) };
            }
            return new IOperationResult[] { new OperationResult(DeviceInfoProperty, _readCommand.Value, _readCommand.Result) };
        }

        public abstract object GetConfigurationData();
        public abstract DeviceInfoProperty GetConfigurationProperty();

        public string Name
        {
            get
            {
                return DeviceInfoProperty.Name;
            }
        }

        /// <summary>
        /// Returns true without comparing when the data is not a byte array or has fewer than two
        /// bytes, so single-byte writes are never checked. Example: data 0x10,0x01 requires reply
        /// byte 0x90.
        /// </summary>
        private bool CheckCommandId(object configurationData, byte[] result)
        {
            var byteArray = configurationData as byte[];
            if (byteArray == null)
                return true;

            if (byteArray.Length < 2)
                return true;

            if (result == null || result.Length == 0)
                return false;

            var commandId = byteArray[0];
            return (result[0] - commandId) == SuccessCode;
        }

        private int GetConfigurationDataLength(object configurationData)
        {
            var configurationDataAsArray = configurationData as System.Array;
            if (configurationDataAsArray != null)
                return configurationDataAsArray.Length;

            return 1;
        }
    }
}
