/*
 * Creates the notification end points of the devices being updated, one port each from PortBase
 * (setting IpDevicesNotificationPortBase) on.
 */
using System.Net;
using System.Threading;
using lanleLor.Configuration;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.IPRS30
{
    /// <summary>
    /// Hands out one port per created end point, counting up from the configured base with 18080 as
    /// the default. The thread-safe counter gives concurrent creations distinct ports.
    /// </summary>
    public class FirmwareUpdateNotificationReceiverHttpHostFactory : IFirmwareUpdateNotificationReceiverHttpHostFactory
    {
        public const string PortBaseSetting = "IpDevicesNotificationPortBase";

        /// <summary>
        /// Number of end points created since construction or since the last Reset.
        /// </summary>
        private int _nextPortOffset;

        public FirmwareUpdateNotificationReceiverHttpHostFactory(ISettingsManager settingsManager)
        {
            PortBase = settingsManager.GetValue(PortBaseSetting, 18080);
        }

        public int PortBase { get; }

        public IFirmwareUpdateNotificationReceiverHttpHost CreateNotificationReceiver(Iprs3NotificationReceiverService notificationReceiverService, IPAddress ipAddressUsedToDiscoverDevice, IUpdateableDevice deviceSendingNotifications)
        {
            // Increment returns the new count, so the first call after a Reset gets PortBase
            // itself (18080), the second gets 18081, and so on.
            var port = PortBase + Interlocked.Increment(ref _nextPortOffset) - 1;
            return new FirmwareUpdateNotificationReceiverHttpHost(notificationReceiverService, new IPEndPoint(ipAddressUsedToDiscoverDevice, port));
        }

        public void Reset()
        {
            Interlocked.Exchange(ref _nextPortOffset, 0);
        }
    }
}
