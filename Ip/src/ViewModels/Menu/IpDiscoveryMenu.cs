/*
 * The menu the IP devices tab adds to the main window while it is shown.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Ip.ViewModels.Menu
{
    public class IpDiscoveryMenu : MenuViewModel
    {
        public IpDiscoveryMenu(IpDiscoveryMenuViewModelContent content) : base("IpDevicesMenu".Localized(), content)
        {
        }
    }
}
