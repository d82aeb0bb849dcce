/*
 * A device found on the IP network: its addresses, names and firmware, what the user may do with
 * it (blink its LED, restart it, open its web page, update its firmware) and the raw data of its
 * discovery response.
 */
using System.ComponentModel;
using System.Net;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Firmware;

namespace lanleLor.Ip.Interfaces
{
    public interface IIPDevice : INotifyPropertyChanged
    {
        IPAddress IPAddress { get; }
        IPAddress IPAddressUsedToFindDevice { get; }
        MACAddress MAC { get; }
        DeviceType DeviceType { get; }
        string DeviceTypeRendered { get; }
        string DeviceName { get; }
        IndividualAddress IndividualAddress { get; }
        string FirmwareVersion { get; }
        FirmwareStatus FirmwareStatus { get; }
        bool ProgrammingMode { get; }
        string ProgrammingModeRendered { get; }
        Devices.RawData RawData { get; }

        bool IsSelected { get; set; }
        bool CanReset { get; }
        bool CanBlinkLed { get; }
        bool CanUpdateFirmware { get; }
        bool HasWebsite { get; }
        bool HasUnicastTable { get; }
        bool CanBeAddedToUnicastTable { get; }

        bool BlinkLedOnDevice();
        bool ResetDevice();
        void OpenWebSite();
    }
}
