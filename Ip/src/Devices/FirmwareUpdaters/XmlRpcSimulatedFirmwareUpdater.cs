/*
 * Firmware updater for testing that runs the polling XML-RPC update logic against simulated
 * firmware operations, a simulated notification receiver factory and the default sleep service,
 * all created in its constructor.
 */
using lanleLor.Base;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.Firmware.Firmwares.BaseFirmwares;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Entities;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    class XmlRpcSimulatedFirmwareUpdater : XmlRpcFirmwareUpdaterWithPooling
    {
        public XmlRpcSimulatedFirmwareUpdater()
            : base(new SimulatedOperationsFactory(), new SimulatedFirmwareUpdateNotificationReceiverFactory(), new DefaultSleepService())
        {
        }

        public IUnicastDevice Device { get; private set; }
        public IFirmware Firmware { get; private set; }
    }
}
