/*
 * Configures a USB link by device index. It marks the index as specified and the port as not, and
 * wires the refresh command to device discovery. Discovery stores the devices found and reselects
 * the one whose index matches the configuration. That selection writes the device's index back
 * through DevicesHolder.
 */
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Logger;
using lanleLor.Communication;
using lanleLor.Communication.Interfaces;
using System.Threading.Tasks;

namespace lanleLor.Application.ViewModels.Connection.Configuration
{
    public class UsbConnectionConfigurationViewModel : ConnectionConfigurationViewModelBase
    {
        public int Index
        {
            get { return ConnectionConfiguration.Index; }
            set { ConnectionConfiguration.Index = value; }
        }

        public DevicesHolder DevicesHolder { get; }

        public UsbConnectionConfigurationViewModel(ConnectionConfiguration connnectionConfiguration, IConnectionsManagerService connectionsManagerService, IValidable parent) 
            : base(connnectionConfiguration, connectionsManagerService, parent)
        {
            connnectionConfiguration.IndexSpecified = true;
            connnectionConfiguration.PortSpecified = false;
            DevicesHolder = new DevicesHolder(this);
            RefreshConnections = new DelegateBasedCommand(DiscoverAvailableDevices);
            // Brings the parent's validation state up to date as soon as this view model exists.
            RefreshValidation();
        }

        public override void UpdateSelectedConnectionWithDeviceData(ConnectionInterface device)
        {
            base.UpdateSelectedConnectionWithDeviceData(device);

            if (device == null)
            {
                return;
            }

            Index = device.Index;
        }

        public override void DiscoverAvailableDevices()
        {
            // Must be called on a thread that has a synchronization context, such as the UI
            // thread, because FromCurrentSynchronizationContext throws otherwise. The continuation
            // then runs on that same thread.
            IsScanning = true;

            ConnectionsManagerService.GetAvailableUsbDevicesAsync()
                .ContinueWith((task) =>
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

            // When no device has the stored index, the selection becomes null and Index keeps its
            // value. When stored Index is 2, the device with Index 2 is selected and its index is
            // written back.
            DevicesHolder.SelectedConnectionInterface = DevicesHolder.AvailableDevices
                .FirstOrDefault(device => device.Index == Index);
        }
    }
}
