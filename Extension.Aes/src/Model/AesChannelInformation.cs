/*
 * Empty interface and class that pass the device to ChannelInformationBase without adding any
 * behavior.
 */
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Aes.Model
{
    public interface IAesChannelInformation : IChannelInformation
    {
    }

    public class AesChannelInformation : ChannelInformationBase, IAesChannelInformation
    {
        public AesChannelInformation(IAesDevice aesDevice) : base(aesDevice)
        {
            
        }
    }
}
