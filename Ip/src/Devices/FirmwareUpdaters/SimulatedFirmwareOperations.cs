/*
 * Simulates a device's XML-RPC firmware operations. Every update command succeeds with 0,
 * transferred data is discarded, and version queries return fixed values. GetLastUpdateLog
 * releases one more line of a canned log on each call, so polling sees the update advance. The
 * proxy settings are plain properties with no effect, and the introspection methods throw
 * NotSupportedException.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CookComputing.XmlRpc;
using lanleLor.Ip.IPRS30.Interfaces;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    class SimulatedFirmwareOperations : IFirmwareOperations
    {
        /// <summary>
        /// Static, so all instances share one log position; StartUpdate and CancelUpdate rewind it
        /// to 0.
        /// </summary>
        private static int _updateLogRequestCounter = 0;
        /// <summary>
        /// A header line followed by five tab-separated entries, joined with "\r\n".
        /// </summary>
        const string UpdateLog = "<Thu_Jan__1_00_15_43_1970_>\r\n" +
            "<Thu_Jan__1_04_41_53_1970_>\t<1188647619>\t<0>\t<1>\t<6>\t<0>\t<Starting_update>\r\n" +
            "<Thu_Jan__1_04_45_40_1970_>\t<1188647619>\t<1>\t<2>\t<6>\t<0>\t<Copy_firmware_to_ipr>\r\n" +
            "<Thu_Jan__1_04_49_46_1970_>\t<1188647619>\t<2>\t<3>\t<6>\t<0>\t<Checking_fwu_archive>\r\n" +
            "<Thu_Jan__1_04_58_10_1970_>\t<1188647619>\t<21>\t<4>\t<6>\t<0>\t<Writing_Ip-cpu_update_to_flash>\r\n" +
            "<Thu_Jan__1_04_58_11_1970_>\t<1188647619>\t<22>\t<5>\t<6>\t<0>\t<Restarting_IP-CPU>";
        public string[] SystemListMethods()
        {
            throw new NotSupportedException();
        }

        public object[] SystemMethodSignature(string MethodName)
        {
            throw new NotSupportedException();
        }

        public string SystemMethodHelp(string MethodName)
        {
            throw new NotSupportedException();
        }

        public bool AllowAutoRedirect { get; set; }
        public X509CertificateCollection ClientCertificates { get; }
        public string ConnectionGroupName { get; set; }
        public CookieContainer CookieContainer { get; }
        public ICredentials Credentials { get; set; }
        public bool EnableCompression { get; set; }
        public bool Expect100Continue { get; set; }
        public WebHeaderCollection Headers { get; }
        public Guid Id { get; }
        public int Indentation { get; set; }
        public bool KeepAlive { get; set; }
        public XmlRpcNonStandard NonStandard { get; set; }
        public bool PreAuthenticate { get; set; }
        public System.Version ProtocolVersion { get; set; }
        public IWebProxy Proxy { get; set; }
        public CookieCollection ResponseCookies { get; }
        public WebHeaderCollection ResponseHeaders { get; }
        public int Timeout { get; set; }
        public string Url { get; set; }
        public bool UseEmptyParamsTag { get; set; }
        public bool UseIndentation { get; set; }
        public bool UseIntTag { get; set; }
        public bool UseStringTag { get; set; }
        public string UserAgent { get; set; }
        public Encoding XmlEncoding { get; set; }
        public string XmlRpcMethod { get; set; }
        public event XmlRpcRequestEventHandler RequestEvent;
        public event XmlRpcResponseEventHandler ResponseEvent;

        /// <summary>
        /// Ignores all arguments and reports success with 0.
        /// </summary>
        public int StartUpdate(int sessionId, string ipAddress, int port)
        {
            _updateLogRequestCounter = 0;
            return 0;
        }

        /// <summary>
        /// The data is discarded and every chunk is accepted with 0.
        /// </summary>
        public int TransferFile(int sessionId, bool endOfTransfer, int seqCount, byte[] data)
        {
            return 0;
        }

        public int CancelUpdate()
        {
            _updateLogRequestCounter = 0;
            return 0;
        }

        public string GetLastUpdateLog()
        {
            try
            {
                var lines = UpdateLog.Split(new[] {Environment.NewLine}, StringSplitOptions.None);
                // The split on Environment.NewLine relies on it being "\r\n", as it is on Windows.
                // Take(counter + 3) returns 3 lines after a restart, then 4, 5 and 6; from the
                // fourth call on, the whole six-line log is returned.
                return string.Join(Environment.NewLine, lines.Take(_updateLogRequestCounter + 3));
            }
            finally
            {
                // The increment runs after the return value has been built, so each call's result
                // uses the count from before it.
                _updateLogRequestCounter++;
            }
        }

        public int[] GetEcuFwVersion()
        {
            // Matches the "1.0.0" returned by GetIpCpuFwVersion.
            return new[]{1,0,0};
        }

        public string GetIpCpuFwVersion()
        {
            return "1.0.0";
        }
    }
}
