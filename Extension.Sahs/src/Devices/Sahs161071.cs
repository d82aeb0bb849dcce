/*
 * Declares the Sahs161071 device, whose constant 0xA0CD hides the inherited DeviceTypeConst and is
 * passed to the SahsDevice constructor together with the values 16 and 10 and the description
 * provider.
 */
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Models.Devices;

namespace Extension.Elvotix.Devices {
    public class Sahs161071 : SahsDevice {
        public new const ushort DeviceTypeConst = 0xA0CD;

        public Sahs161071(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider)  : base(communicationController, DeviceTypeConst, 16, 10, deviceDescriptionProvider) { }
    }
}
