/*
 * The XML-RPC methods of a device's firmware update: start an update session (the device then
 * sends its progress to the given address and port), transfer the file in numbered chunks, cancel,
 * read the update log and the firmware versions.
 */
using CookComputing.XmlRpc;

namespace lanleLor.Ip.IPRS30.Interfaces
{
    public interface IFirmwareOperations : IXmlRpcProxy
    {
        int StartUpdate(int sessionId, string ipAddress, int port);

        int TransferFile(int sessionId, bool endOfTransfer, int seqCount, byte[] data);

        int CancelUpdate();

        string GetLastUpdateLog();

        int[] GetEcuFwVersion();

        string GetIpCpuFwVersion();
    }
}
