/*
 * Runs a search: every registered discoverer sends its request from the local address of the
 * setting IpDiscoveryLocalAddress and collects its devices; the devices are announced as they come
 * and returned at the end. The requests go to the address of the setting
 * IpDiscoveryDestinationAddress (the broadcast address on a real network; this machine by default),
 * and the answers are awaited for IpDiscoveryWaitingTime milliseconds. The simulated IPR/S
 * discoverer takes part only when the setting IpDevicesSimulation is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using lanleLor.Base.Logger;
using lanleLor.Configuration;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils.Pool;

namespace lanleLor.Ip.IPDiscoverers
{
    public class DiscoveryService : IDiscoveryService, IIpDiscoverer
    {
        public const string DestinationAddressSetting = "IpDiscoveryDestinationAddress";
        public const string WaitingTimeSetting = "IpDiscoveryWaitingTime";
        public const string LocalAddressSetting = "IpDiscoveryLocalAddress";
        public const string SimulationSetting = "IpDevicesSimulation";

        private readonly IEnumerable<ISpecificIpDiscoverer> _discoverers;
        private readonly IResourcesPool<IPEndPoint, IUdpCustomClient> _udpClientsPool;
        private readonly ISettingsManager _settingsManager;

        public DiscoveryService(IEnumerable<ISpecificIpDiscoverer> discoverers, IResourcesPool<IPEndPoint, IUdpCustomClient> udpClientsPool, ISettingsManager settingsManager)
        {
            _discoverers = discoverers.ToArray();
            _udpClientsPool = udpClientsPool;
            _settingsManager = settingsManager;
            foreach (var discoverer in _discoverers)
            {
                discoverer.IPDiscoverer = this;
            }
        }

        public event EventHandler<IIPDevice> OnDeviceDiscovered;

        public bool DiscoveryIsRunning { get; private set; }

        public IPAddress DiscoveryDestinationAddress => IPAddress.Parse(_settingsManager.GetValue(DestinationAddressSetting, IPAddress.Loopback.ToString()));

        public int WaitingTimeAfterSendingDiscoverRequest => _settingsManager.GetValue(WaitingTimeSetting, 2000);

        private IPAddress LocalAddress => IPAddress.Parse(_settingsManager.GetValue(LocalAddressSetting, IPAddress.Loopback.ToString()));

        public async Task<IEnumerable<IIPDevice>> Search()
        {
            var found = new List<IIPDevice>();
            DiscoveryIsRunning = true;
            try
            {
                var localAddress = LocalAddress;
                var discoverers = _discoverers
                    .Where(d => !(d is Iprs311SimulatedDeviceDiscoverer) || _settingsManager.GetValue(SimulationSetting, false))
                    .ToArray();
                await Task.Run(() =>
                {
                    foreach (var discoverer in discoverers)
                    {
                        Discover(discoverer, localAddress, found);
                    }
                });
            }
            finally
            {
                _udpClientsPool.ReleaseAll();
                DiscoveryIsRunning = false;
            }
            return found;
        }

        /// <summary>
        /// The discoverers share the UDP client of the local address, so they run one after the
        /// other; a device announced twice is kept once.
        /// </summary>
        private void Discover(ISpecificIpDiscoverer discoverer, IPAddress localAddress, List<IIPDevice> found)
        {
            EventHandler<IpDeviceDiscoveredEventArgs> handler = (sender, args) =>
            {
                if (found.Contains(args.Device))
                {
                    return;
                }
                found.Add(args.Device);
                OnDeviceDiscovered?.Invoke(this, args.Device);
            };
            discoverer.IPDeviceDiscoveredEvent += handler;
            try
            {
                discoverer.Discover(localAddress, null);
            }
            catch (Exception e)
            {
                Logger.GetLogger().LogError(e, "Discovery of {0} devices failed", discoverer.DeviceType);
                throw;
            }
            finally
            {
                discoverer.IPDeviceDiscoveredEvent -= handler;
            }
        }
    }
}
