using System;
using Autofac;
using Autofac.Core.Registration;
using Extension.DALI.Localization;
using Extension.Dlrx.Devices.Dlrs;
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
    public class Dlrs8Extension : DlrxExtensionBase<Dlrs8161MDevice>
    {
        public const ushort Dlrs8DeviceType = 0xA058;

        public Dlrs8Extension(IBranding branding) : base(branding, Dlrs8DeviceType, new Version("1.4"))
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["DLRS8_ApplicationName"]; 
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
                return "6197";
            }

            return "DLR/S";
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
                return "6197/43";
            }

            return "DLR/S 8.16.1M";
        }
    }
}
