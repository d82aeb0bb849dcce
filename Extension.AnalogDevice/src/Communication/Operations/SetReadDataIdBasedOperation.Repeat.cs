/*
 * Supplies the configuration step for the read-data-id flow that
 * SetReadIdAndPerformActionOperationBase runs. It writes the property's comma-separated Data as a
 * byte array to property 201 of the same object as a direct, two-element unsigned-char property.
 * The base class then reads the requested property back and checks it.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Operations
{
    public class SetReadDataIdBasedOperation : SetReadIdAndPerformActionOperationBase
    {
        public SetReadDataIdBasedOperation(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(timeDrivenCommandQueue, operationRequest, deviceInfo)
        {

        }

        public override object GetConfigurationData()
        {
            // With two or more bytes, the base class treats the first byte as the command id, and
            // the reply must start with that id plus 0x80. Example: bytes 0x03,0x01 require reply
            // byte 0x83.
            return ArrayUtils.ConvertToByteArray(DeviceInfoProperty.Data, ',');
        }

        public override DeviceInfoProperty GetConfigurationProperty()
        {
            return new DeviceInfoProperty
            {
                ObjectId = DeviceInfoProperty.ObjectId,
                PropertyId = (byte)201,
                Name = "SetConfigurationReadId",
                Group = "SetConfigurationReadId",
                PropertiesAccess = new PropertiesAccessModeDirect(),
                PropertyName = "SetConfigurationReadId",
                ObjectName = "50.020",
                EibPropertyDataType = PT_UNSIGNED_CHAR_TYPE,
                Index = 1,
                ChannelsAware = NoChannels,
                Elements = (byte) 2,
                ReadOnConnectionInit = false,
                Refresh = false,
                Priority = 1,
                MaxNumberOfChannelsSpecified = false
            };
        }
    }
}
