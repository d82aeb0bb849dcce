/*
 * Supplies the single-byte configuration id and the target property for the write-then-read-back
 * flow in SetReadIdAndPerformActionOperationBase. The id is parsed from the request property's
 * Data. The write goes to a property on the same object that uses direct access. Because the
 * payload is one byte, the base class skips its id check on the read-back value, and any reply
 * passes.
 */
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.AnalogDevice.Communication.Operations
{
    public class SetConfReadIdBasedOperation : SetReadIdAndPerformActionOperationBase
    {
        public SetConfReadIdBasedOperation(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo) : base(timeDrivenCommandQueue, operationRequest, deviceInfo)
        {

        }

        /// <summary>
        /// Configuration data for SetConf operation. It is just a ID of the configuration that needs to be written.
        /// </summary>
        /// <returns>Configuration Id to be written.</returns>
        public override object GetConfigurationData()
        {
            // byte.Parse accepts only a plain number from 0 to 255. A comma-separated list or an
            // out-of-range value throws instead of being written.
            return new byte[]{byte.Parse(DeviceInfoProperty.Data)};
        }

        /// <summary>
        /// Constructs configuration property for SetConf operation.
        /// </summary>
        /// <returns>Configuration property.</returns>
        public override DeviceInfoProperty GetConfigurationProperty()
        {
            // Elements is 1 to match the one-byte payload. The base write takes its count from the
            // array length, not from this field.
            return new DeviceInfoProperty
                       {
                           ObjectId = DeviceInfoProperty.ObjectId,
                           PropertyId = 0xCC, // 204 currently fix
                           Name = "SetConfigurationReadId",
                           Group = "SetConfigurationReadId",
                           PropertiesAccess = new PropertiesAccessModeDirect(),
                           PropertyName = "SetConfigurationReadId",
                           ObjectName = "50.020",
                           EibPropertyDataType = PT_UNSIGNED_CHAR_TYPE,
                           Index = 0x01,
                           ChannelsAware = NoChannels,
                           Elements = 1,
                           ReadOnConnectionInit = false,
                           Refresh = false,
                           Priority = 1,
                           MaxNumberOfChannelsSpecified = false
                       };
        }
    }
}
