/*
 * Something that can search the network again for IP devices (e.g. after a firmware update).
 */
namespace lanleLor.Ip.Interfaces
{
    public interface IIPDevicesListRefresher
    {
        void Search();
    }
}
