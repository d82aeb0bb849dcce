/*
 * What the IP devices list shows: the text filter, the device type picked in the tab header and
 * the view mode (discovery or firmware update), and which devices may be selected in a mode.
 */
using lanleLor.Ip.Devices;

namespace lanleLor.Ip.Interfaces
{
    public interface IFilter
    {
        string TextFilter { get; set; }

        DeviceType? SelectedDeviceType { get; set; }

        IpViewMode IpViewMode { get; set; }

        bool CheckTextFilter(string text, IIPDevice device);

        bool CheckIfDeviceShouldBeDisplayed(IIPDevice device);

        bool CheckIfDeviceShouldBeEnabled(IIPDevice device, IpViewMode ipViewMode);
    }
}
