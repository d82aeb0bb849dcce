/*
 * Defines the metering-device extension, which sets the device type and a minimum firmware of 1.2,
 * marks the Jaeger brand as supported and gives product range and line names for each branding
 * mode. The firmware check parses a version string, compares it with that minimum and reports a
 * message when the check fails.
 */
using System;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using Knx.Bus.Common;
using lanleLor.Quasator.IoC;
using lanleLor.Quasator.Localization;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Quasator.Extensions
{
    public sealed class QuasatorExtension : EnergyDeviceExtension<Devices.QuasatorDevice, ViewModels.QuasatorViewModel>
    {
        /// <summary>
        /// Passed to the base constructor, which stores it in DeviceInfo.DeviceType for use in
        /// simulation.
        /// </summary>
        public const ushort DeviceType = 0xA072;

        private const string DeviceName = "SE/S 3.16.1";

        public QuasatorExtension(IBranding branding)
            : base(branding, DeviceType, new System.Version("1.2"))
        {
            DeviceBrandingData.IsJaegerSupported = true;
            DeviceBrandingData.ApplicationName = LocalizableStrings.Messages["ApplicationName"];
        }

        private const string BjeDeviceName = "6194/19";

        public override string GetProductRange(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Jaeger)
                return "6194";

            return "SE/S";
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Jaeger)
                return BjeDeviceName;

            return DeviceName;
        }

        /// <summary>
        /// Returns false with a localized message when the string parses but is below the minimum.
        /// Returns false with the raw text when parsing throws, and true with an empty message
        /// otherwise. For example, "1.1" fails, while "1.2" and "1.10" pass, since minor 10 is
        /// greater than 2.
        /// </summary>
        public override bool CheckApplicationVersion(string applicationVersion, out string message)
        {
            try
            {
                if (new System.Version(applicationVersion) < MinimumApplicationVersion)
                {
                    message = LocalizableStrings.Messages["FirmwareVersionerror"].ToString();
                    return false;
                }
            }
            catch (Exception)
            {
                message = "Failed to parse version from " + applicationVersion;
                return false;
            }
            message = string.Empty;
            return true;
        }
    }
}
