/*
 * The simulated IPR/S devices are updated by the simulated updater (simulated firmware operations
 * and notification receiver); every other device by the XML-RPC updater that follows the
 * device's notifications.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Ip.Communication;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    public class FirmwareUpdaterProvider : IFirmwareUpdaterProvider
    {
        private readonly IIprs3xxOperationsFactory _operationsFactory;
        private readonly IFirmwareUpdateNotificationReceiverHttpHostFactory _notificationReceiverHttpHostFactory;
        private readonly ISleepService _sleepService;

        public FirmwareUpdaterProvider(IIprs3xxOperationsFactory operationsFactory, IFirmwareUpdateNotificationReceiverHttpHostFactory notificationReceiverHttpHostFactory, ISleepService sleepService)
        {
            _operationsFactory = operationsFactory;
            _notificationReceiverHttpHostFactory = notificationReceiverHttpHostFactory;
            _sleepService = sleepService;
        }

        public IFirmwareUpdater GetFirmwareUpdater(IUpdateableDevice device)
        {
            if (device is Iprs311SimulatedDevice)
            {
                return new XmlRpcSimulatedFirmwareUpdater();
            }
            return new XmlRpcFirmwareUpdaterWithNotification(_operationsFactory, _notificationReceiverHttpHostFactory, _sleepService);
        }
    }
}
