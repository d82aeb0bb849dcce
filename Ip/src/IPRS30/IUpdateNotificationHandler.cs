/*
 * Takes the progress notifications of a device's firmware update (the device's SetUpdateProcess
 * call) and returns the status code it acknowledges.
 */
namespace lanleLor.Ip.IPRS30
{
    public interface IUpdateNotificationHandler
    {
        int SetUpdateProcess(int sessionId, int action, int step, int totalSteps, int timeout, int statusCode, string description);
    }
}
