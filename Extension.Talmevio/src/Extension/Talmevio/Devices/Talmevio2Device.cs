/*
 * Two-output device built on XLrsxDevice: it passes 2 and 2 to the base constructor, then turns on
 * status display and toggling for both the additional and staircase functions.
 */
using Extension.LightDevices.Devices;
using lanleLor.Base.Interfaces;

namespace Extension.Talmevio.Devices
{
    public class Talmevio2Device : XLrsxDevice
    {
        public Talmevio2Device(ICommunicationController communicationController) : base(communicationController, 2, 2)
        {
            Capabilities.DisplayStatusOfAdditionalFunction = true;
            Capabilities.DisplayStatusOfStaircaseFunction = true;
            Capabilities.CanToggleAdditionalFunction = true;
            Capabilities.CanToggleStaircaseFunction = true;
        }
    }
}
