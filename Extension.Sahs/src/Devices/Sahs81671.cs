/*
 * Declares the Sahs81671 device, whose constant 0xA0C9 hides the inherited DeviceTypeConst and is
 * passed to the SahsDevice constructor together with the values 8 and 16 and the description
 * provider.
 */
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Models.Devices;

namespace Extension.Elvotix.Devices {
    public class Sahs81671 : SahsDevice {
        public new const ushort DeviceTypeConst = 0xA0C9;

        public Sahs81671(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider)
            : base(communicationController, DeviceTypeConst, 8, 16, deviceDescriptionProvider) { }
    }
}
