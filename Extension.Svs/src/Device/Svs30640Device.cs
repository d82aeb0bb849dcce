/*
 * Concrete device type for the 640 model; it sets Is640Version so the two extra current reads get
 * scheduled.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Svs.Device
{
    public class Svs30640Device : SvsDevice
    {
        public Svs30640Device(ICommunicationController communicationController) : base(communicationController)
        {
            Is640Version = true;
        }
    }
}
