/*
 * Registers a second gateway model with the base extension and checks its firmware. Versions
 * listed as supported for the device name pass with an empty message. Only "1.3" gets an upgrade
 * notice, shown without waiting on the UI dispatcher and also returned in message. Every other
 * version gets the firmware error text. It keeps the base after-connect requests unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio;
using lanleLor.Communication.Operations;

namespace Extension.Dlrx.Devices.DLRA
{
    public class DlraExtension : TalmevioExtensionBase
    {
        private const UInt16 DLRADeviceType = 41073;

        public DlraExtension(IBranding branding)
            : base(branding, DLRADeviceType, 8, "Extension.Dlrx.Simulation.DLRA.sim")
        {
            DeviceBrandingData.ApplicationName = (String)LocalizableStrings.Messages["DLRA_ApplicationName"];
            // Depends on ApplicationName being set on the line before, because it is passed into
            // GetProductRange.
            DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName, DeviceBrandingData.ApplicationName);
        }

        public override Boolean CheckApplicationVersion(String applicationVersion, out String message)
        {
            IEnumerable<String> supportedDevices = GetSupportedDevices(DeviceBrandingData.DeviceName);

            if (supportedDevices.Contains(applicationVersion))
            {
                message = string.Empty;

                return true;
            }
            else
            {
                // DLR/A Firmware 1.3 can be upgraded to 1.4
                if (applicationVersion == "1.3")
                {
                    var messageText = string.Format((String)LocalizableStrings.Messages["UpgradeFirmware"], "DLR/A", "1.4");

                    // Queued without waiting, so false is returned at once whether or not the user
                    // has seen the box.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            MessageBox.Show(messageText);
                        }));

                    message = messageText;
                }
                else
                {
                    message = LocalizableStrings.Messages["FirmwareVersionError"].ToString();
                }

                return false;
            }
        }
    }
}
