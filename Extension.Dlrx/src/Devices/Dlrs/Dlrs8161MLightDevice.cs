/*
 * Light-controller part of the Dlrs8161M device. It adds to the shared light base only the flag
 * that shows the staircase function's status.
 */
using Extension.DALI.Interfaces;
using Extension.LightDevices.Interfaces;
using lanleLor.Base.Interfaces;

namespace Extension.Dlrx.Devices.Dlrs
{
    public class Dlrs8161MLightDevice : DlrxLightDeviceBase
    {
        public Dlrs8161MLightDevice(ICommunicationController communicationController, byte numberOfChannels, byte numberOfLightSensors, IDaliDevice daliDevice) 
            : base(communicationController, numberOfChannels, numberOfLightSensors, daliDevice)
        {
            Capabilities.DisplayStatusOfStaircaseFunction = true;           
        }
    }
}
