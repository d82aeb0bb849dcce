/*
 * The local HTTP end point a device calls back during a firmware update to report its progress.
 */
using System;
using System.Net;

namespace lanleLor.Ip.IPRS30.Interfaces
{
    public interface IFirmwareUpdateNotificationReceiverHttpHost : IDisposable
    {
        IPEndPoint IPEndPoint { get; }

        void Start(Action actionOnSuccessfulStart, Action<Exception> actionOnFailureStart);

        void Stop();
    }
}
