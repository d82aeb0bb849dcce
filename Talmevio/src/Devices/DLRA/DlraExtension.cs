/*
 * Defines the 8-channel DLRA variant, passing its device type, channel count and simulation
 * resource name to the base class. Its firmware check accepts only versions from
 * GetSupportedDevices.
 */
using System.Linq;
using System.Windows;
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.Comparers;
using Microsoft.Windows.Controls;

namespace lanleLor.Talmevio.Devices.DLRA
{
    public class DlraExtension:TalmevioExtensionBase
    {
        private const ushort DLRADeviceType = 41073;

        public DlraExtension(IBranding branding):base(branding,DLRADeviceType,8,"lanleLor.Talmevio.Devices.DLRA.DLRA.sim")
        {
            DeviceBrandingData.ApplicationName = LocalizableStrings.Messages["DLRA_ApplicationName"] as string;
			DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName, DeviceBrandingData.ApplicationName);
        }

        public override bool CheckApplicationVersion(string applicationVersion, out string message)
        {
            var supportedVersions = GetSupportedDevices(this.DeviceBrandingData.DeviceName);

            if (!supportedVersions.Contains(applicationVersion))
            {
                // Only "1.3" gets the upgrade prompt naming 1.4, shown asynchronously on the UI
                // dispatcher. Every other unsupported version gets the generic firmware error, and
                // both cases return false.
                if (applicationVersion == "1.3")
                {
                    var messageText = string.Format(LocalizableStrings.Messages["UpgradeFirmware"] as string, "DLR/A", "1.4");
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>{Microsoft.Windows.Controls.MessageBox.Show(messageText); }));

                    message = messageText;
                }
                else
                {
                    message = LocalizableStrings.Messages["FirmwareVersionError"].ToString();
                }
                return false;
            }
            message = string.Empty;
            return true;
        }
    }
}
