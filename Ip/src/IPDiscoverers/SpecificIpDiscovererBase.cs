/*
 * The common work of a discoverer that finds devices by a UDP request: it sends its request text
 * from the given local address to the search's destination address and its own port, waits for the
 * answers, keeps those that carry its response keyword and that InitialAccept takes, fills a new
 * device from each and announces it.
 */
using System;
using System.Net;
using System.Text;
using lanleLor.Base.Logger;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils.Pool;

namespace lanleLor.Ip.IPDiscoverers
{
    public abstract class SpecificIpDiscovererBase : ISpecificIpDiscoverer
    {
        private readonly IResourcesPool<IPEndPoint, IUdpCustomClient> _udpClientManager;
        private readonly IFirmwareProvider _firmwareProvider;

        protected SpecificIpDiscovererBase(IResourcesPool<IPEndPoint, IUdpCustomClient> udpClientManager, IFirmwareProvider firmwareProvider, IIPDeviceComunication deviceComunication)
        {
            _udpClientManager = udpClientManager;
            _firmwareProvider = firmwareProvider;
            DeviceComunication = deviceComunication;
            SendDiscoveryString = true;
        }

        public event EventHandler<IpDeviceDiscoveredEventArgs> IPDeviceDiscoveredEvent;

        protected IIPDeviceComunication DeviceComunication { get; }

        public IIpDiscoverer IPDiscoverer { get; set; }

        public DeviceType DeviceType { get; protected set; }

        public bool SendDiscoveryString { get; protected set; }

        public string DiscoveryString { get; protected set; }

        /// <summary>
        /// Text that every answer of these devices holds.
        /// </summary>
        public string DiscoveryResponse { get; protected set; }

        public byte[] DiscoveryBytes { get; protected set; }

        public ushort DiscoveryDestinationPort { get; protected set; }

        protected void InitializeDiscoveryBytes()
        {
            DiscoveryBytes = Encoding.ASCII.GetBytes(DiscoveryString);
        }

        public virtual void Discover(IPAddress localIpAddress, IUdpCustomClient udpCustomClient)
        {
            var client = udpCustomClient ?? _udpClientManager.Get(new IPEndPoint(localIpAddress, 0));
            if (SendDiscoveryString)
            {
                client.Send(DiscoveryBytes, new IPEndPoint(IPDiscoverer.DiscoveryDestinationAddress, DiscoveryDestinationPort));
            }
            foreach (var response in client.ReceiveFor(IPDiscoverer.WaitingTimeAfterSendingDiscoverRequest))
            {
                var text = Encoding.ASCII.GetString(response.Data);
                if (!AcceptsResponse(text))
                {
                    continue;
                }
                var device = GetNewDeviceInstance();
                device.FillFromDiscoveryResponse(response.Sender.Address, text, localIpAddress);
                device.UpdateFirmwareStatus(_firmwareProvider.AvailableFirmwares);
                Logger.GetLogger().LogInfo("{0} found at {1}", device.DeviceTypeRendered, device.IPAddress);
                IPDeviceDiscoveredEvent?.Invoke(this, new IpDeviceDiscoveredEventArgs(device));
            }
        }

        public bool AcceptsResponse(string response)
        {
            return (string.IsNullOrEmpty(DiscoveryResponse) || response.Contains(DiscoveryResponse)) && InitialAccept(response);
        }

        public abstract bool InitialAccept(string response);

        public abstract IpDevice GetNewDeviceInstance();
    }
}
