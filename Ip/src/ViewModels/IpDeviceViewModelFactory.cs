/*
 * Creates the list rows of the IP devices tab; a row's selection changes are told to the tab
 * (through the dispatcher service). The tab is kept in a field of type object, so the factory
 * loads where the tab's WPF types are absent.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.ViewModels
{
    public class IpDeviceViewModelFactory
    {
        private object _ipDiscoveryViewModel;

        public IpDiscoveryViewModel IpDiscoveryViewModel
        {
            get { return (IpDiscoveryViewModel)_ipDiscoveryViewModel; }
            set { _ipDiscoveryViewModel = value; }
        }

        public IpDeviceViewModel Create(IIPDevice ipDevice, IDispatcherService dispatcherService)
        {
            return new IpDeviceViewModel(ipDevice, row =>
            {
                if (_ipDiscoveryViewModel != null)
                {
                    dispatcherService.Invoke(() => NotifyTab(row));
                }
            });
        }

        private void NotifyTab(IpDeviceViewModel row)
        {
            IpDiscoveryViewModel.NotifyThatDeviceSelectionHasChanged(row);
            IpDiscoveryViewModel.DeviceSelectionChanged(row.IpDevice);
        }
    }
}
