/*
 * Declares the Sahs24671 device, whose constant 0xA0CB hides the inherited DeviceTypeConst and is
 * passed to the SahsDevice constructor together with the values 24 and 6 and the description
 * provider.
 */
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Models.Devices;

namespace Extension.Elvotix.Devices {
    public class Sahs24671 : SahsDevice {
        public new const ushort DeviceTypeConst = 0xA0CB;

        public Sahs24671(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider)  : base(communicationController, DeviceTypeConst, 24, 6, deviceDescriptionProvider) { }
    }
}
