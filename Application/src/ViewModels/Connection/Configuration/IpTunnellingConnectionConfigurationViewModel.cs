/*
 * Lets the user choose an IP tunnelling device. A scan fetches the IP devices on the network into
 * DevicesHolder and then selects the one whose address and port match this configuration. NatMode
 * reads and writes the configuration directly.
 */
using lanleLor.Base;
using lanleLor.Base.Logger;
using lanleLor.Communication;
using lanleLor.Communication.Interfaces;
using System.Linq;
using System.Threading.Tasks;

namespace lanleLor.Application.ViewModels.Connection.Configuration
{
    public class IpTunnellingConnectionConfigurationViewModel : IpBasedConnectionConfigurationViewModel
    {
        public IpTunnellingConnectionConfigurationViewModel(lanleLor.Base.ConnectionConfiguration connectionConfiguration, IConnectionsManagerService connectionsManagerService, IValidable validableParent)
            : base(connectionConfiguration, connectionsManagerService, validableParent)
        {
            DevicesHolder = new DevicesHolder(this);

            RefreshConnections = new DelegateBasedCommand(DiscoverAvailableDevices);
        }

        public DevicesHolder DevicesHolder { get; }

        public bool NatMode
        {
            get => ConnectionConfiguration.NatMode;
            set
            {
                ConnectionConfiguration.NatMode = value;
                OnPropertyChanged(nameof(NatMode));
            }
        }

        /// <summary>
        /// IsScanning stays true until the continuation runs. The continuation is posted to the
        /// synchronization context that is current at the call, so a call from the UI thread
        /// updates the list there.
        /// </summary>
        public override void DiscoverAvailableDevices()
        {
            IsScanning = true;

            ((IConnectionsScanner)ConnectionsManagerService).GetAvailableIpDevicesAsync().ContinueWith(task =>
                   {
                       if (task.IsFaulted || task.IsCanceled)
                       {
                           Logger.GetLogger().LogError(task.Exception, "Error when searching for devices");
                           IsScanning = false;
                           return;
                       }

                       DevicesHolder.AvailableDevices = task.Result;

                       IsScanning = false;

                       SetDeviceForConnection();
                   }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SetDeviceForConnection()
        {
            if (IsScanning)
            {
                return;
            }
            // When no device matches both Address and Port, FirstOrDefault yields null and the
            // selection is cleared.
            DevicesHolder.SelectedConnectionInterface = DevicesHolder.AvailableDevices.FirstOrDefault(device => device.Address == Address && device.Port == Port);
            
        }
    }
}
