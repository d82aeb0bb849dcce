/*
 * Supplies the id-plus-data bytes and the target property for the write-then-read-back flow in
 * SetReadIdAndPerformActionOperationBase. The bytes come from the request property's
 * comma-separated Data, and the first byte is the command id. When there are two or more bytes,
 * the base class checks the read-back reply against that id.
 */
using lanleLor.AnalogDevice.Communication.AccessModes;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Operations
{
    public class SetReadDataIdBasedOperation : SetReadIdAndPerformActionOperationBase
    {
        public SetReadDataIdBasedOperation(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo) : base(timeDrivenCommandQueue, operationRequest, deviceInfo)
        {

        }

        /// <summary>
        /// Configuration data for SetReadData operation. Configuration Id + data to be written.
        /// </summary>
        /// <returns>Array with the configuration Id and configuration data.</returns>
        public override object GetConfigurationData()
        {
            // Example: Data "4,10" gives {4, 10}. The write count is then 2, and the reply must
            // start with 4 + 128 = 132 to pass the base check.
            return ArrayUtils.ConvertToByteArray(DeviceInfoProperty.Data, ',');
        }

        /// <summary>
        /// Constructs configuration property for SetReadData operation.
        /// </summary>
        /// <returns>Configuration property.</returns>
        public override DeviceInfoProperty GetConfigurationProperty()
        {
            // Differs from the SetConf property only in PropertyId and in Elements = 2. Name,
            // Group and PropertyName carry the same text in both, so only the property id tells
            // the two targets apart.
            return new DeviceInfoProperty
            {
                ObjectId = DeviceInfoProperty.ObjectId,
                PropertyId = 0xC9, // 201 currently fix
                Name = "SetConfigurationReadId",
                Group = "SetConfigurationReadId",
                PropertiesAccess = new PropertiesAccessModeDirect(),
                PropertyName = "SetConfigurationReadId",
                ObjectName = "50.020",
                EibPropertyDataType = PT_UNSIGNED_CHAR_TYPE,
                Index = 0x01,
                ChannelsAware = NoChannels,
                Elements = 2,
                ReadOnConnectionInit = false,
                Refresh = false,
                Priority = 1,
                MaxNumberOfChannelsSpecified = false
            };
        }
    }
}
