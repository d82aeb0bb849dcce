/*
 * The actions of a device's firmware update, numbered as the device reports them in its update
 * notifications (the action field), each marked with the action that follows it.
 */
using System.ComponentModel;

namespace lanleLor.Ip.IPRS30.Types
{
    public enum FirmwareUpdateStep
    {
        [Description("Starting update")]
        [IpxsNativeFirmwareUpdateNextStep(CopyFirmware)]
        StartingUpdate = 0,

        [Description("Copying firmware to the device")]
        [IpxsNativeFirmwareUpdateNextStep(CheckingArchive)]
        CopyFirmware = 1,

        [Description("Checking the firmware archive")]
        [IpxsNativeFirmwareUpdateNextStep(WritingIpCpuUpdate)]
        CheckingArchive = 2,

        [Description("Downloading the application program")]
        DownloadAps = 4,

        [Description("Restoring the application program")]
        RestoreAps = 14,

        [Description("Writing the IP CPU update to flash")]
        [IpxsNativeFirmwareUpdateNextStep(RestartingIpCpu)]
        WritingIpCpuUpdate = 21,

        [Description("Restarting the IP CPU")]
        RestartingIpCpu = 22,

        [Description("Cancelling the update")]
        CancellingUpdate = 99
    }
}
