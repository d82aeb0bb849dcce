/*
 * A concrete energy device that only marks itself as having switches, so the refresh methods also
 * schedule switch and output reads.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication;

namespace lanleLor.Quasator.Devices
{
    public class QuasatorDevice : EnergyDeviceBase
    {
        public QuasatorDevice(ICommunicationController communicationController, Communication.PropertiesGenerator.IBuilder builder)
            : base(communicationController, builder)
        {
            HasSwitches = true;
        }
    }
}
