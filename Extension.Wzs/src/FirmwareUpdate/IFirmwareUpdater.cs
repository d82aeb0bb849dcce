/*
 * Starts an update for a firmware with a log sink and exposes the current state, with change
 * notification through INotifyPropertyChanged.
 */
using System.ComponentModel;
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.FirmwareUpdate.States;

namespace lanleLor.Wzs.FirmwareUpdate
{
    public interface IFirmwareUpdater : INotifyPropertyChanged
    {
        IFirrmwareUpdaterState FirrmwareUpdaterState { get; }
        void StartFirmwareUpdate(Firmware.Firmware firmware, IFirmwareUpdateLogger firmwareUpdateLogger);
    }
}
