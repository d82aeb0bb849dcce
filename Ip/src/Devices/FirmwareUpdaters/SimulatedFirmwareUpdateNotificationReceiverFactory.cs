/*
 * Factory for simulated notification receivers. Each request ignores its arguments and returns a
 * new SimulatedFirmwareUpdateNotificationReceiver; Reset does nothing, and PortBase is never
 * assigned, so it reads 0.
 */
using System.Net;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    class SimulatedFirmwareUpdateNotificationReceiverFactory : IFirmwareUpdateNotificationReceiverHttpHostFactory
    {
        public int PortBase { get; }

        public IFirmwareUpdateNotificationReceiverHttpHost CreateNotificationReceiver(Iprs3NotificationReceiverService notificationReceiverService, IPAddress ipAddressUsedToDiscoverDevice, IUpdateableDevice deviceSendingNotifications)
        {
            return new SimulatedFirmwareUpdateNotificationReceiver();
        }

        public void Reset()
        {
        }
    }
}
