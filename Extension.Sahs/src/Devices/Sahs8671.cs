/*
 * Declares the Sahs8671 device, whose constant 0xA0CF hides the inherited DeviceTypeConst through
 * new and is passed to the SahsDevice constructor together with the values 8 and 6 and the
 * description provider.
 */
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Models;
using lanleLor.Base.Models.Devices;
using lanleLor.Base.Util;

namespace Extension.Elvotix.Devices {
    public class Sahs8671 : SahsDevice {
        public new const ushort DeviceTypeConst = 0xA0CF;

        public Sahs8671(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider)
            : base(communicationController, DeviceTypeConst, 8, 6, deviceDescriptionProvider) { }
    }
}
