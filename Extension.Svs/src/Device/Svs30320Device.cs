/*
 * Concrete device type for the 320 model; it keeps the base default of Is640Version false.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Svs.Device
{
    public class Svs30320Device : SvsDevice
    {
        public Svs30320Device(ICommunicationController communicationController) : base(communicationController)
        {
        }
    }
}
