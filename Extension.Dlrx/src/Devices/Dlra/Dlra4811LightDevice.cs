/*
 * The light-controller part of the DLR/A 4.8.1.1: 8 outputs and 4 light sensors on the XLrsx device model.
 */
using Extension.DALI.Interfaces;
using lanleLor.Base.Interfaces;

namespace Extension.Dlrx.Devices.Dlra
{
    public class Dlra4811LightDevice : DlrxLightDeviceBase
    {
        public Dlra4811LightDevice(ICommunicationController communicationController, byte numberOfChannels, byte numberOfLightSensors, IDaliDevice daliDevice)
            : base(communicationController, numberOfChannels, numberOfLightSensors, daliDevice)
        {
        }
    }
}
