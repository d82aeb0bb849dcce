/*
 * Defines the shared base for the counting-device plug-ins and the container module they register.
 * The static constructor loads the common device property set once and adds the WPF resource
 * dictionary. Each instance constructor picks its description by device type, fills the branding
 * data and builds a DeviceInfo that holds 64 indexed copies of the ReadStorage property.
 * LoadVersionDependantProperties must run before Load or any help-file access, because both read
 * the chosen description. Load then resolves the SvsViewModel with that description and the
 * extracted help files, while SvsModule supplies the operation factories and access modes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Help;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using lanleLor.Svs.Communication;
using lanleLor.Svs.ViewModels;
using Microsoft.Practices.Prism.Events;
using Module = Autofac.Module;

namespace lanleLor.Svs
{
    public abstract class SvsExtensionBase : ExtensionBase
    {
        #region Properties

        /// <summary>
        /// Every lookup by device type, device name or product line goes through this list.
        /// </summary>
        public static List<DeviceDescription> AllDescriptions
        {
            get { return DefaultDescription.SupportedDevices; }
        }

        /// <summary>
        /// Loaded once per process in the static constructor and appended to each instance's
        /// DeviceInfo.
        /// </summary>
        protected static readonly DeviceInfo CommonDeviceInfo;
        private SvsViewModel _context;
        private SvsDeviceDescription _description;
        private List<string> _helpFiles;

        /// <summary>
        /// Filled lazily on first access, which reads _description.Is640, so the version-dependent
        /// description must already be set.
        /// </summary>
        private List<string> HelpFiles
        {
            get { return _helpFiles ?? (_helpFiles = LoadHelpFiles()); }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Runs once, before the first instance or static member of the type is used.
        /// </summary>
        static SvsExtensionBase()
        {
            CommonDeviceInfo = DeviceInfoExtension.LoadDeviceInfo("lanleLor.Svs.SVS.knxml", typeof (SvsExtensionBase));
            ResourceTools.AddResourceDictionary(
                "pack://application:,,,/Extension.Svs;component/Views/SvsResourceDictionary.xaml");
        }

        protected SvsExtensionBase(ushort deviceType, IBranding branding) : base(branding)
        {
            // First throws InvalidOperationException when no description has this device type.
            var d = AllDescriptions.First(i => i.DeviceType == deviceType);
            DeviceBrandingData.DeviceName = d.DeviceName;
            DeviceBrandingData.JaegerDeviceName = d.JaegerDeviceName;
            DeviceBrandingData.ProductRangeName = d.ProductRange;
            DeviceBrandingData.JaegerProductRangeName = d.JaegerProductRange;
            DeviceBrandingData.IsJaegerSupported = true;

            // Must follow the branding assignments, because GetValue copies
            // DeviceBrandingData.DeviceName into the new DeviceInfo.
            GetValue(deviceType);
        }

        private void GetValue(ushort deviceType)
        {
            DeviceInfo = new DeviceInfo
            {
                DeviceName = DeviceBrandingData.DeviceName,
                DeviceType = deviceType,
                NumberOfInputChannels = 2,
                NumberOfOutputChannels = 2
            };
            DeviceInfoExtension.Append(DeviceInfo, CommonDeviceInfo);

            // Serves as the template for the storage properties; First throws if the common
            // property set has no ReadStorage entry.
            var readStorage = DeviceInfo.Properties.First(i => i.Name == "ReadStorage");
            // Range 1..64 yields entries named ReadStorage1 to ReadStorage64 with Index 1 to 64,
            // none refreshed or read on connection init.
            var storageProperties = Enumerable.Range(1, 64).Select(i => new DeviceInfoProperty
            {
                Group = readStorage.Group,
                ChannelsAware = readStorage.ChannelsAware,
                PropertyName = readStorage.PropertyName,
                PropertiesAccess = readStorage.PropertiesAccess,
                ObjectId = readStorage.ObjectId,
                ObjectName = readStorage.ObjectName,
                PropertyId = readStorage.PropertyId,
                EibPropertyDataType = readStorage.EibPropertyDataType,
                Elements = readStorage.Elements,
                Refresh = false,
                Priority = 1,
                MaxNumberOfChannels = readStorage.MaxNumberOfChannels,
                Index = i,
                Name = readStorage.Name + i,
                ReadOnConnectionInit = false,
                MaxNumberOfChannelsSpecified = readStorage.MaxNumberOfChannelsSpecified
            });
            // The copies go after the existing entries, so the template ReadStorage property
            // itself stays in the array.
            DeviceInfo.Properties = DeviceInfo.Properties.Concat(storageProperties).ToArray();
        }

        private void InitializeSimulatedDevice(string simulatedDeviceResourceName)
        {
            // A null or empty resource name leaves SimulatedDevice as it was.
            if (string.IsNullOrEmpty(simulatedDeviceResourceName)) return;

            SimulatedDevice = LoadSimulatedDevice(simulatedDeviceResourceName);
            // Initialized with the DeviceInfo that already includes the 64 storage properties.
            SimulatedDevice.Initialize(DeviceInfo, Branding);
        }

        #endregion

        public SvsViewModel Context
        {
            get { return _context; }
            // The value must be non-null, because its SvsNavigation is also published as
            // ChannelsListViewModel.
            set
            {
                _context = value;
                ChannelsListViewModel = value.SvsNavigation;
            }
        }

        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            base.Initialize(lanleLorObjects);
            // Application name is the branding name, a slash, then the value from
            // GetApplicationVersion.
            _commonData.Read.ApplicationName = DeviceBrandingData.ApplicationName + "/" + GetApplicationVersion();
        }

        public override void Load()
        {
            // The parameter names must match SvsViewModel's constructor names; reading HelpFiles
            // here extracts the help documents if not done yet.
            ViewModel = Context = LifetimeScope.Resolve<SvsViewModel>(
                new NamedParameter("description", _description),
                new NamedParameter("helpFiles", HelpFiles));
            
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            Context.CommunicationViewModel.Unload();
            Context.DeviceViewModel.Unload();
            ViewModel = null;
        }

        protected ProductRange GetProductRange(string productRange, string productLine, string applicationName)
        {
            return new ProductRange(productRange)
            {
                Products = new List<ProductLine>
                {
                    new ProductLine(productLine)
                    {
                        // Each firmware string is the application name, a slash and a version,
                        // e.g. "App" and "1.0" give "App/1.0".
                        SupportedFirmwares = GetSupportedDevices(productLine).Select(i => applicationName + '/' + i)
                    }
                }
            };
        }

        protected override IEnumerable<string> GetSupportedDevices(string productLine)
        {
            // A product line can match by either name, and all versions of every matching
            // description are returned.
            return
                AllDescriptions.Where(i => i.DeviceName == productLine || i.JaegerDeviceName == productLine)
                    .SelectMany(v => v.SupportedApplications)
                    .SelectMany(e => e.DisplayedApplicationVersions);
        }

        public override void LoadVersionDependantProperties(Version applicationVersion)
        {
            _description = FindDescription(DeviceBrandingData.DeviceName, applicationVersion.ToString());
        }

        private static SvsDeviceDescription FindDescription(string deviceName, string applicationVersion)
        {
            var device = AllDescriptions.ToList().FirstOrDefault(i => i.DeviceName == deviceName || i.JaegerDeviceName == deviceName);
            var version = new Version(applicationVersion);
            // Versions 1.0 and above search with an empty string, e.g. "1.2" passes "" but "0.9"
            // passes "0.9"; Version requires at least major.minor, so "1" throws.
            return device.FindDescription(version >= new Version(1, 0) ? string.Empty : applicationVersion);
        }

        public override Module GetModule()
        {
            return new SvsModule();
        }

        public override Uri GetHelpUri()
        {
            // Index 0 is the device-specific document picked in LoadHelpFiles.
            return new Uri(HelpFiles[0]);
        }

        private List<string> LoadHelpFiles()
        {
            var result = new List<string>();
            // Each pattern is formatted with the current UI culture name, e.g. "de-DE"; the
            // pattern list needs at least three entries.
            var files = SvsConsts.HelpFilesPattern
                .Select(i => string.Format(i, Thread.CurrentThread.CurrentUICulture.Name)).ToList();

            // Pattern 1 replaces pattern 0 for Is640 descriptions; pattern 2 is always the second
            // document.
            var toExtract = new List<string>
            {
                _description.Is640 ? files[1] : files[0],
                files[2]
            };

            // Each embedded resource is extracted with its original extension so the result keeps
            // its document type.
            result.Add(HelpUtils.ExtractHelp(Assembly.GetExecutingAssembly().GetManifestResourceStream(toExtract[0]),
                Path.GetExtension(toExtract[0])));

            result.Add(HelpUtils.ExtractHelp(Assembly.GetExecutingAssembly().GetManifestResourceStream(toExtract[1]),
                Path.GetExtension(toExtract[1])));

            return result;
        }

        /// <summary>
        /// Accepts every application version with an empty message.
        /// </summary>
        public override bool CheckApplicationVersion(string applicationVersion, out string message)
        {
            message = string.Empty;
            return true;
        }
    }

    /// <summary>
    /// Both factories are registered as IOperationFactory and both access modes as
    /// IPropertiesAccessMode, so resolving an IEnumerable yields both; SvsViewModel is shared
    /// within one lifetime scope.
    /// </summary>
    public class SvsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new SvsReadOperationFactory())
                .As<IOperationFactory>()
                .SingleInstance();
            builder.Register(c => new SvsWriteOperationFactory())
                .As<IOperationFactory>()
                .SingleInstance();
            builder.Register(c => new PropertiesAccessModeSvsRead())
                .As<IPropertiesAccessMode>()
                .SingleInstance();
            builder.Register(c => new PropertiesAccessModeSvsWrite())
                .As<IPropertiesAccessMode>()
                .SingleInstance();

            builder.RegisterType<SvsViewModel>()
                .InstancePerLifetimeScope();
        }
    }
}
