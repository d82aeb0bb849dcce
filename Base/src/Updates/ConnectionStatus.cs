/*
 * Whether the update server answered the last check.
 */
namespace lanleLor.Base.Updates
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }
}
