using System;
using Autofac;
using Autofac.Core.Registration;
using Extension.DALI.Localization;
using Extension.Dlrx.Devices.Dlra;
using Extension.Dlrx.IoC;
using Extension.LightDevices.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using Module = Autofac.Module;

namespace Extension.Dlrx.Extensions
{
    public class DlraExtension : DlrxExtensionBase<Dlra4811Device>
    {
        public const ushort DlraDeviceType = 0xA071;

        public DlraExtension(IBranding branding) : base(branding, DlraDeviceType, new Version("1.4"))
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["DLRA_ApplicationName"];
        }

        /// <summary>
        /// Gets the product name of the device.
        /// </summary>
        /// <param name="brandingMode"></param>
        /// <returns>
        /// A <see cref="string"/> value containing the product name of the device, or an empty
        /// string of the device doesn't have a specific product name.
        /// </returns>
        public override string GetProductRange(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Brirotec)
            {
                return "6174";
            }

            return "DLR/A";
        }

        /// <summary>
        /// Gets the product line of the device.
        /// </summary>
        /// <param name="brandingMode"></param>
        /// <returns>
        /// A <see cref="string"/> value containing the product line of the device, or an empty
        /// string of the device doesn't have a specific product line.
        /// </returns>
        public override string GetProductLine(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Brirotec)
            {
                return "6174/40";
            }

            return "DLR/A4.8.1.1";
        }
    }
}
