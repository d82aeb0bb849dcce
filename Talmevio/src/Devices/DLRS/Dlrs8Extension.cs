/*
 * Defines the 8-channel gateway variant. Besides its branding, it checks the device's firmware
 * version and adds device-info requests after connecting. A version from GetSupportedDevices is
 * accepted. Versions 1.0 to 1.3 are rejected with an upgrade prompt naming 1.4, and any other
 * version is rejected with a generic firmware error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Comparers;
using Microsoft.Windows.Controls;

namespace lanleLor.Talmevio.Devices.DLRS
{
    public class Dlrs8Extension:TalmevioExtensionBase
    {
		private const int NumberOfChannels = 8;
        private const ushort DLRS8DeviceType = 41048;
        public Dlrs8Extension(IBranding branding):base(branding,DLRS8DeviceType,NumberOfChannels,"lanleLor.Talmevio.Devices.DLRS.DLRS.sim")
		{
            DeviceBrandingData.ApplicationName = LocalizableStrings.Messages["DLRS8_ApplicationName"] as string;
			// The product range is built from the device name and the application name set on the
			// line above, so these two lines must stay in this order.
			DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName,DeviceBrandingData.DeviceName,DeviceBrandingData.ApplicationName);
		}

        public override bool CheckApplicationVersion(string applicationVersion, out string message)
        {
            var supportedVersions = GetSupportedDevices(DeviceBrandingData.DeviceName);

            if (!supportedVersions.Contains(applicationVersion))
            {
                string[] versionsSupportingInformation = { "1.0", "1.1", "1.2", "1.3" };
                // For example, "1.2" gets the upgrade text, while an unknown "0.9" falls through
                // to the generic error.
                if (versionsSupportingInformation.Contains(applicationVersion))
                {
                    var messageText = string.Format(LocalizableStrings.Messages["UpgradeFirmware"] as string, "DLR/S",
                                                    "1.4");
                    // BeginInvoke queues the message box on the UI dispatcher, so the check
                    // returns false at once without waiting for the user to close the box.
                    Application.Current.Dispatcher.BeginInvoke(
                        new System.Action(() => { Microsoft.Windows.Controls.MessageBox.Show(messageText); }));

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

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // The base class's requests come first in the list, followed by the DeviceInfo
            // requests for this DeviceDescription.
            var list = new List<IOperationRequest>(base.GetOperationRequestsToBeExecutedAfterConnecting());
            list.AddRange(
                DeviceInfo.GetOperationRequestsToBeExecutedAfterConnecting(this.DeviceDescription));

            return list;
        }
	}
}
