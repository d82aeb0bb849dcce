/*
 * The header of the IP devices tab: "All" and the device types, to pick which devices the list
 * shows.
 */
using System;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.ViewModels
{
    public class IpDevicesTabHeaderViewModel : TabHeaderViewModelBase
    {
        public IpDevicesTabHeaderViewModel(IpViewModeViewModel ipViewMode, IDeviceTypeRenderer deviceTypeRenderer, IFilter filter)
        {
            IpViewMode = ipViewMode;
            Caption = "IpDevicesLabel".Localized();
            Items = new[] { "All".Localized() }
                .Concat(Enum.GetValues(typeof(DeviceType)).Cast<DeviceType>().Select(deviceTypeRenderer.Render))
                .ToArray();
            SelectedIndex = 0;
        }

        public IpViewModeViewModel IpViewMode { get; }
    }
}
