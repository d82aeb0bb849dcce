/*
 * Folders of the IP devices tab: where the firmware files lie and where the traffic capture files
 * of a firmware update are written.
 */
namespace lanleLor.Ip.Interfaces
{
    public interface IPathUtils
    {
        string GetFirmwaresFolder();

        string GetLogsFolder();
    }
}
