/*
 * Registers the two actuator models with the commissioning tool by building their device
 * description, Autofac module, simulated device and application name. The shared generic base
 * constructor first adjusts the ReadConfig property and appends resource-loaded and generated
 * properties. Each model's own constructor then runs and overwrites the device name, type number
 * and product ranges. Later the host calls OnCreate, which loads a model-specific simulation and
 * initializes it with the finished DeviceInfo, and Initialize, which sets the application name in
 * both the branding data and the read common data.
 */
using System;
using System.Linq;
using System.Reflection;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.Wizard.Configuration;
using lanleLor.Aax.Communication;
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.IoC;
using lanleLor.Aax.Localization;
using lanleLor.Aax.Model;
using lanleLor.Aax.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Simulation;
using lanleLor.GUI.Utils;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Aax
{
    /// <summary>
    /// Base class for AA/X devices extensions (AA/A 2.1.2, AA/S 4.1.2).
    /// </summary>
    /// <typeparam name="TDescr">Type of device descriptor.</typeparam>
    public abstract class AaxExtension<TDescr, TExtVm> : AnalogDeviceExtensionBase<IAaxModel, TExtVm, TDescr>
        where TDescr : AaxDeviceDescriptorBase, new()
        where TExtVm : AaxExtensionViewModel<TDescr>
    {
        static AaxExtension()
        {
            // A static constructor of a generic class runs once for each closed type, so this
            // registration happens once per model extension, not once overall.
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Aax;component/View/GeneralView.xaml");
        }

        /// <summary>
        /// Initializes a new instance of the AaxExtension class.
        /// </summary>
        /// <param name="branding"></param>
        protected AaxExtension(IBranding branding)
            : base(branding)
        {
            // First throws InvalidOperationException if the base class supplied no property named
            // ReadConfig, so construction depends on that property being present.
            var readConfigProperty = DeviceInfo.Properties.First(prop => prop.Name == "ReadConfig");
            readConfigProperty.ObjectId = AnalogDeviceDescriptor.MainCommunicationObjectId;
            readConfigProperty.Elements = 6;
            // Replaces Properties with an array of the same elements, including the ReadConfig
            // entry edited above.
            DeviceInfo.Properties = DeviceInfo.Properties.ToArray();

            // Copies the branding name as it stands when the base constructor runs; the derived
            // constructors run afterwards and set both names again.
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;

            DeviceInfo.Append(DeviceInfoExtension.LoadDeviceInfo("lanleLor.Aax.Aax.knxml", typeof(AaxExtension<TDescr, AaxExtensionViewModel<TDescr>>)));

            var propertiesGenerator = new AaxDeviceInfoPropertiesGenerator<TDescr>(new AaxPropertiesNamesGenerator<TDescr>());
            // AaxModel builds its scene configuration keys with the same names generator type, so
            // the names generated here must match the ones it looks up.
            DeviceInfo.Append(propertiesGenerator.GetReadSceneConfigurationProperties());
            DeviceInfo.Append(propertiesGenerator.GetReadStateDataProperties());
            DeviceInfo.Append(propertiesGenerator.GetReadSceneDataProperties(16));
        }

        /// <inheritdoc />
        public override Autofac.Module GetModule()
        {
            // A new module is created on each call from the DeviceInfo completed during
            // construction.
            return new AaxModule<TDescr, TExtVm>(DeviceInfo);
        }

        /// <inheritdoc />
        public override Uri GetHelpUri()
        {
            // No help address is provided, so callers get null.
            return null;
        }

        /// <inheritdoc />
        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            // The null-conditional call lets unloading proceed when no lifetime scope was ever
            // created.
            LifetimeScope?.Dispose();
        }
    }

    /// <summary>
    /// Extension for AA/A 2.1.2 device
    /// </summary>
    public class Aaa212Extension : AaxExtension<AaaDeviceDescriptor, AaaExtensionViewModel>
    {
        /// <summary>
        /// Initializs a new instance of the Aaa212Extension class.
        /// </summary>
        /// <param name="branding"></param>
        public Aaa212Extension(IBranding branding)
            : base(branding)
        {
            // Both names are set here because the base constructor copied the branding name into
            // DeviceInfo before this constructor ran.
            DeviceBrandingData.DeviceName = "AA/A 2.1.2";
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            // AaxModel maps this type number to DeviceType.AAA when its DeviceInfo is assigned.
            DeviceInfo.DeviceType = 41125;
            DeviceBrandingData.ProductRange = new ProductRange("AA/A")
            {
                Products = new System.Collections.Generic.List<ProductLine>
                {
                        new ProductLine("AA/A 2.1.2")
                }
            };
            DeviceBrandingData.JaegerProductRange = new ProductRange("6192")
            {
                Products = new System.Collections.Generic.List<ProductLine>
                {
                        new ProductLine("6192/20")
                }
            };
        }

        /// <inheritdoc />
        public override void OnCreate()
        {
            base.OnCreate();

            // Loading happens after base.OnCreate, and the simulator is initialized with the
            // DeviceInfo built in the constructors, including the appended properties.
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Aax.Simulation.Aaa212.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding);
        }

        /// <inheritdoc />
        public override void Initialize(lanleLorContext context)
        {
            base.Initialize(context);

            // The name is the localized application name, a slash and the application version; it
            // is copied into the read common data so both places show the same text.
            DeviceBrandingData.ApplicationName = $"{LocalizableStrings.Messages["AaaApplicationName"]}/{GetApplicationVersion()}";
            _commonData.Read.ApplicationName = DeviceBrandingData.ApplicationName;
        }
    }

    /// <summary>
    /// Extension for AA/S 4.1.2 device
    /// </summary>
    public class Aas412Extension : AaxExtension<AasDeviceDescriptor, AasExtensionViewModel>
    {
        /// <summary>
        /// Initializs a new instance of the Aas412Extension class.
        /// </summary>
        /// <param name="branding"></param>
        public Aas412Extension(IBranding branding)
            : base(branding)
        {
            DeviceBrandingData.DeviceName = "AA/S 4.1.2";
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            // AaxModel maps this type number to DeviceType.AAS.
            DeviceInfo.DeviceType = 41126;
            DeviceBrandingData.ProductRange = new ProductRange("AA/S")
            {
                Products = new System.Collections.Generic.List<ProductLine>
                {
                        new ProductLine("AA/S 4.1.2")
                }
            };
            DeviceBrandingData.JaegerProductRange = new ProductRange("6192")
            {
                Products = new System.Collections.Generic.List<ProductLine>
                {
                        new ProductLine("6192/40")
                }
            };
        }

        /// <inheritdoc />
        public override void OnCreate()
        {
            base.OnCreate();

            // Same sequence as the two-channel extension, using the four-channel simulation
            // resource.
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Aax.Simulation.Aas412.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding);
        }

        /// <inheritdoc />
        public override void Initialize(lanleLorContext context)
        {
            base.Initialize(context);

            // Same composition as the two-channel extension, using this model's own localized name
            // key.
            DeviceBrandingData.ApplicationName = $"{LocalizableStrings.Messages["AasApplicationName"]}/{GetApplicationVersion()}";
            _commonData.Read.ApplicationName = DeviceBrandingData.ApplicationName;
        }
    }
}
