/*
 * Declares the Sas21652 device on SasDevice, whose decimal constant 41161 hides the inherited
 * DeviceTypeConst and is passed to the base constructor together with the values 2 and 16 and the
 * description provider.
 */
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Models.Devices;

namespace Extension.Elvotix.Devices {
    public class Sas21652 : SasDevice {
        public new const ushort DeviceTypeConst = 41161;

        public Sas21652(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider)
            : base(communicationController, DeviceTypeConst, 2, 16, deviceDescriptionProvider) { }
    }
}
