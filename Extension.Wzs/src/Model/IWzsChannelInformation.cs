/*
 * Channel information that also carries a settable reference to its device model.
 */
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wzs.Model
{
    public interface IWzsChannelInformation : IChannelInformation
    {
        IWzsModel WzsModel { get; set; }
    }
}
