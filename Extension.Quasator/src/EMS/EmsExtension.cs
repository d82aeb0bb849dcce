/*
 * Describes the EM/S energy device and its Jaeger variant in the same pattern as the SE/S
 * extension. It uses its own localized application name, accepts firmware version 1.0 and builds a
 * simulated device from the EMS.sim resource. Initialize resolves EmsViewModel from LifetimeScope.
 * GetHelpUri picks an embedded help page that matches the current UI culture.
 */
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Quasator.ViewModels;

namespace lanleLor.Quasator.EMS
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// This class represents the connection component for the EM/S device
    /// </summary>
    public sealed class EmsExtension : QuasatorEnergyDeviceExtension
    {
        private const ushort QUASATORDeviceType = 0xA07E; // 41086

        private const string QUASATORDeviceName = "EM/S 3.16.1";

        private const string QUASATORJaegerDeviceName = "6198/19";

        /// <summary>
        /// Initializes a new instance of the <see cref="EmsExtension"/> class.
        /// </summary>
        public EmsExtension(IBranding branding)
            : base(branding)
        {
            DeviceBrandingData.IsJaegerSupported = true;
            // This uses the EmsApplicationName resource key, not the SE/S one, so both firmware
            // checks and the read application name carry the EM/S name.
            DeviceBrandingData.ApplicationName = (string)Localization.LocalizableStrings.Messages["EmsApplicationName"];

            DeviceBrandingData.DeviceName = QUASATORDeviceName;
            DeviceBrandingData.JaegerDeviceName = QUASATORJaegerDeviceName;

            DeviceBrandingData.ProductRange = new ProductRange("EM/S")
            {
                Products = new List<ProductLine>
                {
                    new ProductLine(QUASATORDeviceName)
                    {
                        // The entry has the form "<EM/S application name>/1.0", and the Jaeger
                        // product line below lists the same string.
                        SupportedFirmwares = new List<string> { $"{Localization.LocalizableStrings.Messages["EmsApplicationName"]}/1.0" }
                    }
                }
            };

            DeviceBrandingData.JaegerProductRange = new ProductRange("6198")
            {
                Products = new List<ProductLine>
                {
                    new ProductLine(QUASATORJaegerDeviceName)
                    {
                        SupportedFirmwares = new List<string> { $"{Localization.LocalizableStrings.Messages["EmsApplicationName"]}/1.0" }
                    }
                }
            };

            DeviceInfo.NumberOfInputChannels = 1;
            DeviceInfo.NumberOfOutputChannels = 1;
            // Set after the branding name is assigned, so it takes the "EM/S 3.16.1" value.
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = QUASATORDeviceType;
        }

        /// <summary>
        /// Occurs when the program is starting up and different extensions need to be initialized.
        /// </summary>
        public override void OnCreate()
        {
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Quasator.EMS.EMS.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding);
        }

        /// <summary>
        /// Initialize control by setting system specific data.
        /// </summary>
        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            base.Initialize(lanleLorObjects);

            _commonData.Read.ApplicationName = $"{DeviceBrandingData.ApplicationName}/{GetApplicationVersion()}";

            // Resolves EmsViewModel from LifetimeScope. The extension itself does not create that
            // scope.
            _energyDeviceViewModel = LifetimeScope.Resolve<EmsViewModel>();
        }

        public override Uri GetHelpUri()
        {
            // The culture name is part of the resource name, so a UI culture of "de-DE" selects
            // "lanleLor.Quasator.Help.EMSHelp_de-DE.html". If no such resource is embedded,
            // GetManifestResourceStream returns null and that null is passed on unchanged.
            var resourecName = $"lanleLor.Quasator.Help.EMSHelp_{Thread.CurrentThread.CurrentUICulture.Name}.html";
            return GetHelpUri(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourecName));
        }
    }
}
