/*
 * One device of a batch firmware update: the firmware chosen for it (the newest local one of its
 * type) and the report of its update.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.ViewModels.FirmwareUpdate
{
    public class FirmwareUpdateItemViewModel : ViewModelBase
    {
        private FirmwareUpdaterState _state;

        public FirmwareUpdateItemViewModel(IUpdateableDevice device, IEnumerable<IFirmware> firmwares)
        {
            Device = device;
            Firmware = firmwares.Where(f => f.DesignatedDeviceType == device.DeviceType).OrderByDescending(f => f.EcuVersion).FirstOrDefault();
        }

        public IUpdateableDevice Device { get; }

        public IFirmware Firmware { get; }

        public Iprs3UpdateReportItem Report { get; } = new Iprs3UpdateReportItem();

        public FirmwareUpdaterState State
        {
            get { return _state; }
            set { _state = value; OnPropertyChanged(nameof(State)); }
        }
    }
}
