/*
 * Four-output counterpart of the two-output device: it passes 4 and 4 to the XLrsxDevice
 * constructor and turns on the same four capabilities for the additional and staircase functions.
 */
using Extension.LightDevices.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Talmevio.Devices
{
    public class Talmevio4Device : XLrsxDevice
    {       
        public Talmevio4Device(ICommunicationController communicationController) : base(communicationController, 4, 4)
        {
            Capabilities.DisplayStatusOfAdditionalFunction = true;
            Capabilities.DisplayStatusOfStaircaseFunction = true;
            Capabilities.CanToggleAdditionalFunction = true;
            Capabilities.CanToggleStaircaseFunction = true;
        }
    }
}
