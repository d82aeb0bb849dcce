/*
 * Tells whether the firewall lets devices reach a local port (used before a device is asked to
 * call the program back, e.g. during a firmware update).
 */
namespace lanleLor.Utils.Firewall
{
    public interface IFirewallChecker
    {
        bool IsIncomingTrafficAllowed(int port);
    }
}
