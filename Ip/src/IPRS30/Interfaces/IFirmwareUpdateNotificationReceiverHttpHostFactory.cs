/*
 * Creates the notification end point for one device's update, on the local address the device was
 * found through; each end point takes the next port from PortBase on. Reset starts again at
 * PortBase.
 */
using System.Net;

namespace lanleLor.Ip.IPRS30.Interfaces
{
    public interface IFirmwareUpdateNotificationReceiverHttpHostFactory
    {
        int PortBase { get; }

        IFirmwareUpdateNotificationReceiverHttpHost CreateNotificationReceiver(Iprs3NotificationReceiverService notificationReceiverService, IPAddress ipAddressUsedToDiscoverDevice, IUpdateableDevice deviceSendingNotifications);

        void Reset();
    }
}
