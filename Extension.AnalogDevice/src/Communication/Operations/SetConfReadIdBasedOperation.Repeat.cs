/*
 * Supplies the configuration step for the set-read-id flow that
 * SetReadIdAndPerformActionOperationBase runs. It writes a single byte, parsed from the property's
 * Data, to property 204 of the same object as a direct, one-element unsigned-char property. The
 * base class then reads the requested property back.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.AnalogDevice.Communication.Operations
{
    public class SetConfReadIdBasedOperation : SetReadIdAndPerformActionOperationBase
    {
        public SetConfReadIdBasedOperation(ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IOperationRequest operationRequest, DeviceInfo deviceInfo)
            : base(timeDrivenCommandQueue, operationRequest, deviceInfo)
        {

        }

        public override object GetConfigurationData()
        {
            // byte.Parse takes only a decimal value from 0 to 255. The resulting one-element array
            // makes the base class write exactly one byte and skip the command-id check, because
            // that check needs at least two bytes.
            return new[] { byte.Parse(DeviceInfoProperty.Data) };
        }

        public override DeviceInfoProperty GetConfigurationProperty()
        {
            return new DeviceInfoProperty
            {
                ObjectId = DeviceInfoProperty.ObjectId,
                PropertyId = (byte)204,
                Name = "SetConfigurationReadId",
                Group = "SetConfigurationReadId",
                PropertiesAccess = new PropertiesAccessModeDirect(),
                PropertyName = "SetConfigurationReadId",
                ObjectName = "50.020",
                EibPropertyDataType = PT_UNSIGNED_CHAR_TYPE,
                Index = 1,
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
