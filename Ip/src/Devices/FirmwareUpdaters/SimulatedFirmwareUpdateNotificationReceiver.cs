/*
 * Simulates the notification HTTP host: it binds nothing, exposes IPAddress.Any with port 0, and
 * does nothing on Stop or Dispose.
 */
using System;
using System.Net;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    class SimulatedFirmwareUpdateNotificationReceiver : IFirmwareUpdateNotificationReceiverHttpHost
    {
        public void Dispose()
        {
        }

        public IPEndPoint IPEndPoint { get; }

        public SimulatedFirmwareUpdateNotificationReceiver()
        {
            IPEndPoint = new IPEndPoint(IPAddress.Any, 0);
        }

        public void Start(Action actionOnSuccessfulStart, Action<Exception> actionOnFailureStart)
        {
            // Calls the success callback synchronously on the caller's thread; the failure
            // callback is never used.
            actionOnSuccessfulStart.Invoke();
        }

        public void Stop()
        {
        }
    }
}
