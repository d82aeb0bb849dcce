/*
 * Describes the SE/S energy device and its Jaeger variant, builds its bus-facing objects and
 * decides which firmware it accepts. The constructor fills in branding and DeviceInfo. OnCreate
 * builds a simulated device from that finished DeviceInfo. Initialize, after the base call, sets
 * the read application name, opens a new Autofac lifetime scope and resolves QuasatorViewModel from it;
 * GetModule supplies the QuasatorModule registrations that resolution depends on.
 * CheckApplicationVersion rejects two firmware versions by exact string match.
 */
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Quasator.IoC;
using lanleLor.Quasator.ViewModels;

namespace lanleLor.Quasator.QUASATOR
{
    using System.Collections.Generic;

    /// <summary>
    /// This class represents the connection component for the SE/S device.
    /// </summary>
    public sealed class QuasatorExtension : QuasatorEnergyDeviceExtension
    {
        private const ushort QUASATORDeviceType = 0xA072; // 41074

        private const string QUASATORDeviceName = "SE/S 3.16.1";

        private const string QUASATORJaegerDeviceName = "6194/19";

        /// <summary>
        /// Initializes a new instance of the <see cref="QuasatorExtension"/> class.
        /// </summary>
        public QuasatorExtension(IBranding branding)
            : base(branding)
        {
            DeviceBrandingData.IsJaegerSupported = true;
            // The application name comes from localized resources, and the same value starts both
            // the supported firmware strings below and the name built in Initialize.
            DeviceBrandingData.ApplicationName = (string)Localization.LocalizableStrings.Messages["ApplicationName"];

            DeviceBrandingData.DeviceName = QUASATORDeviceName;
            DeviceBrandingData.JaegerDeviceName = QUASATORJaegerDeviceName;
            // Copied only after the branding name is set, so DeviceInfo and the branding data
            // report the same name.
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;

            // Loads the device description from an embedded knxml resource and merges it into
            // DeviceInfo; the channel counts and device type assigned after it are the values left
            // in DeviceInfo.
            DeviceInfoExtension.Append(DeviceInfo, DeviceInfoExtension.LoadDeviceInfo("lanleLor.Quasator.QUASATOR.QUASATOR.knxml", GetType()));
            DeviceInfo.NumberOfInputChannels = 1;
            DeviceInfo.NumberOfOutputChannels = 1;
            DeviceInfo.DeviceType = QUASATORDeviceType;

            DeviceBrandingData.ProductRange = new ProductRange("SE/S")
            {
                Products = new List<ProductLine>
                {
                    new ProductLine(QUASATORDeviceName)
                    {
                        // The entry has the form "<application name>/1.2", the same "name/version"
                        // shape Initialize writes into _commonData.Read.ApplicationName.
                        SupportedFirmwares = new List<string> { $"{Localization.LocalizableStrings.Messages["ApplicationName"]}/1.2" }
                    }
                }
            };

            // The Jaeger range mirrors the standard one and lists the same firmware string.
            DeviceBrandingData.JaegerProductRange = new ProductRange("6194")
            {
                Products = new List<ProductLine>
                {
                    new ProductLine(QUASATORJaegerDeviceName)
                    {
                        SupportedFirmwares = new List<string> { $"{Localization.LocalizableStrings.Messages["ApplicationName"]}/1.2" }
                    }
                }
            };
        }

        /// <summary>
        /// Occurs when the program is starting up and different extensions need to be initialized.
        /// </summary>
        public override void OnCreate()
        {
            // Depends on the constructor having completed DeviceInfo, because that object is
            // passed to the simulated device.
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Quasator.QUASATOR.QUASATOR.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding);
        }

        /// <summary>
        /// Initialize control by setting system specific data.
        /// </summary>
        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            base.Initialize(lanleLorObjects);

            // For example, if GetApplicationVersion returns "1.2", this yields "<application
            // name>/1.2", which matches the entry in SupportedFirmwares.
            _commonData.Read.ApplicationName = $"{DeviceBrandingData.ApplicationName}/{GetApplicationVersion()}";

            // QuasatorModule registers everything InstancePerLifetimeScope, so this scope gets its own
            // QuasatorViewModel, Device and builder, shared inside the scope and not with other scopes.
            LifetimeScope = lanleLorObjects.Container.BeginLifetimeScope();
            _energyDeviceViewModel = LifetimeScope.Resolve<QuasatorViewModel>();
        }

        public override Module GetModule()
        {
            return new QuasatorModule();
        }

        /// <summary>
        /// Method determines if the firmware version is to old or is otherwise not supported.
        /// </summary>
        /// <returns>false if the version is to old. true otherwise.</returns>
        public override bool CheckApplicationVersion(string applicationVersion, out string message)
        {
            // Only the exact strings "1.0" and "1.1" are rejected. Any other value, including null
            // or a differently written one such as "1.1.0", is accepted.
            if (applicationVersion == "1.0" ||
                applicationVersion == "1.1")
            {
                message = Localization.LocalizableStrings.Messages["FirmwareVersionerror"].ToString();
                return false;
            }

            // The out parameter must be assigned on every path, so success returns an empty
            // message.
            message = string.Empty;
            return true;
        }
    }
}
