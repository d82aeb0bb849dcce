/*
 * The content of the IP devices menu: the tab's commands.
 */
namespace lanleLor.Ip.ViewModels.Menu
{
    public class IpDiscoveryMenuViewModelContent
    {
        public IpDiscoveryMenuViewModelContent(IpDiscoveryViewModel ipDiscoveryViewModel)
        {
            IpDiscovery = ipDiscoveryViewModel;
        }

        public IpDiscoveryViewModel IpDiscovery { get; }
    }
}
