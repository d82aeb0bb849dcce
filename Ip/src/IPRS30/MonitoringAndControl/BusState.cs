/*
 * The state of the KNX line behind an IP device, as its list row shows it.
 */
namespace lanleLor.Ip.IPRS30.MonitoringAndControl
{
    public enum BusState
    {
        Unknown,
        Connected,
        Disconnected
    }
}
