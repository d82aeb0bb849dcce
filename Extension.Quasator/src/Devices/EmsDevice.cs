/*
 * Device type that adds nothing to its base and passes the communication controller and builder
 * straight through.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.Devices
{
    public class EmsDevice:EnergyDeviceBase
    {       
        public EmsDevice(ICommunicationController communicationController, IBuilder builder)
            :base(communicationController,builder)
        {            
        }
    }
}
