/*
 * Begins read or write sessions, with a timeout of 20 seconds by default, and resets, revokes or
 * stops them.
 */
namespace Extension.Elvotix.Communication.Requests
{
    public interface ISession
    {
        void BeginRead(uint sessionTimeoutInSec = 20);
        void BeginWrite(uint sessionTimeoutInSec = 20);
        void Reset();
        void Revoke();
        void Stop();
    }
}
