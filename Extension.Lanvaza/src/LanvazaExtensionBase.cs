/*
 * Defines the shared base for the multi-channel blind actuator extensions. A static constructor
 * builds two product ranges with their firmware lists, loads the device description once and
 * registers a resource dictionary. Each instance builds its own DeviceInfo with one channel count
 * for inputs and outputs. Initialize seeds the per-channel data and subscribes to write-side
 * changes. LoadVersionDependantProperties and Load then pick properties, the scenes view model and
 * inverted-output support by application version, with 1.2 as the dividing line. UnloadExtension
 * detaches the handlers and releases the view models in reverse order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using lanleLor.Lanvaza.IoC;
using lanleLor.Lanvaza.Localization;
using lanleLor.Lanvaza.ValueConverters;
using lanleLor.Lanvaza.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Lanvaza
{
    public abstract class LanvazaExtensionBase : ExtensionBase
    {
        #region Constants

        /// <summary>
        /// Number of firmware entries generated per product line; with 4, the minor versions run
        /// from 0 to 3.
        /// </summary>
        private const int Versions = 4;

        /// <summary>
        /// Integer switch-level values; Load writes Off into InvertedSwitchLevel when the
        /// application version is below 1.2.
        /// </summary>
        internal const int On = 1;
        internal const int Off = 0;

        internal const string PositionPropertyNamePreffix = "Position";
        /// <summary>
        /// Shown as each channel's SceneNumber until a real value replaces it.
        /// </summary>
        internal const string Unavailable = "-";

        protected const string CallScenePropertyName = "CallScene";
        protected const string SetScenePropertyName = "SetScene";
        protected const string WindAlarm1Active = "WindAlarm1Active";
        protected const string WindAlarm2Active = "WindAlarm2Active";
        protected const string WindAlarm3Active = "WindAlarm3Active";
        protected const string RainAlarmActive = "RainAlarmActive";
        protected const string FrostAlarmActive = "FrostAlarmActive";
        protected const string LockActive = "LockActive";
        protected const string PositiveControlActive = "PositiveControlActive";

        #endregion

        #region Fields

        private static readonly ProductRange ProductRange;
        private static readonly ProductRange JaegerProductRange;

        /// <summary>
        /// Loaded once for all instances; each constructor passes it to DeviceInfoBuilder.Build
        /// rather than using it directly.
        /// </summary>
        private static readonly DeviceInfo DeviceInfoCache;

        protected static readonly SetSceneValueConverter
            SetSceneValueConverter = new SetSceneValueConverter();

        protected static readonly AnyAlarmActiveValueConverter
            AnyAlarmActiveValueConverter = new AnyAlarmActiveValueConverter();

        /// <summary>
        /// One static dictionary, loaded from the assembly's pack URI, shared by every instance and
        /// subclass.
        /// </summary>
        protected static readonly ResourceDictionary
            CustomStyles = new ResourceDictionary()
            {
                Source = new Uri(
                "pack://application:,,,/Extension.Lanvaza;component/CustomStyles.xaml",
                UriKind.RelativeOrAbsolute)
            };

        #endregion

        #region Auto-Properties

        public TriggerMode TriggerMode { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once per AppDomain, before the first instance is created or any static member is
        /// used, so every instance shares these ranges and the loaded description.
        /// </summary>
        static LanvazaExtensionBase()
        {
            ProductRange = new ProductRange("LANVAZA/S")
            {
                Products = new List<ProductLine>
                {
                    new ProductLine("LANVAZA/S 4.24.5.1")
                    {
                        // Each line gets the same four-entry list pattern, differing only in the
                        // localized message used as the prefix.
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["0xA064"])
                    },
                    new ProductLine("LANVAZA/S x.230.1.1")
                    {
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["Firmware1Generic"])
                    },
                    new ProductLine("LANVAZA/S x.230.2.1")
                    {
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["Firmware2Generic"])
                    },
                    new ProductLine("LANVAZA/S x.230.5.1")
                    {
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["Firmware3Generic"])
                    }
                }
            };
            JaegerProductRange = new ProductRange("6196")
            {
                Products = new List<ProductLine>
                {
                    new ProductLine("6196/41-102")
                    {
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["0xA064"])
                    },
                    new ProductLine("6196/23-102, 6196/43-102, 6196/83-102 ")
                    {
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["Firmware1Generic"])
                    },
                    new ProductLine("6196/20-102, 6196/40-102, 6196/80-102")
                    {
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["Firmware2Generic"])
                    },
                    new ProductLine("6196/22-102, 6196/42-102, 6196/82-102")
                    {
                        SupportedFirmwares = GetFirmwares(Versions,
                        LocalizableStrings.Messages["Firmware3Generic"])
                    }
                }
            };
            // Reads the embedded device description once; a failure here fails the type
            // initializer and makes the whole type unusable.
            DeviceInfoCache = DeviceInfoExtension.LoadDeviceInfo(
                "lanleLor.Lanvaza.LANVAZA.knxml", typeof(LanvazaExtensionBase));
            // Registers this dictionary with the application, not with the instance, so it stays
            // available after an extension is unloaded.
            ResourceTools.AddResourceDictionary(
                "pack://application:,,,/Extension.Lanvaza;component/LanvazaResourceDictionary.xaml");
        }

        /// <summary>
        /// The single channel count sets both input and output channels, because each channel is
        /// one output driven by one set of inputs.
        /// </summary>
        protected LanvazaExtensionBase(byte numberOfChannels, Base.Interfaces.IBranding branding)
            : base(branding)
        {
            DeviceBrandingData.ProductRange = ProductRange;
            DeviceBrandingData.JaegerProductRange = JaegerProductRange;
            DeviceBrandingData.IsJaegerSupported = true;

            DeviceInfo = DeviceInfoBuilder.Build(DeviceInfoCache);
            DeviceInfo.NumberOfInputChannels = numberOfChannels;
            DeviceInfo.NumberOfOutputChannels = numberOfChannels;
        }

        /// <summary>
        /// Builds one string per version as "&lt;message&gt;/1.&lt;i&gt;": with 4 versions and
        /// message M it yields M/1.0, M/1.1, M/1.2 and M/1.3.
        /// </summary>
        private static IEnumerable<string> GetFirmwares(int numberOfVersions, object message)
        {
            return new List<string>(
                Enumerable.Range(0, numberOfVersions).ToList().Select(
                i => string.Format("{0}/1.{1}", message, i)));
        }

        #endregion

        #region ExtensionBase Members

        /// <summary>
        /// Every type is offered in simulation mode, answering with the values of the embedded
        /// simulation data.
        /// </summary>
        public override void OnCreate()
        {
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Lanvaza.LANVAZA.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
        }

        /// <summary>
        /// Accepts every version and returns an empty message; version-specific behaviour is
        /// handled later in LoadVersionDependantProperties and Load.
        /// </summary>
        public override bool CheckApplicationVersion(string applicationVersion, out string message)
        {
            message = string.Empty;
            return true;
        }

        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            // Set before the base call, while _dataExtension is only used after it returns.
            ChannelsListViewModel = new ChannelsListViewModel
            {
                ChannelsHeader = LocalizableStrings.Messages["Outputs"].ToString(),
                NumberOfChannels = DeviceInfo.NumberOfInputChannels,
            };

            base.Initialize(lanleLorObjects);

            foreach (var property in _dataExtension.DataExt)
            {
                property.Read.ManualOperatingModeVisibility = Visibility.Visible;
                property.Read.TravelDetectionVisibility = Visibility.Visible;
                property.Read.MotorErrorVisibility = Visibility.Visible;
            }

            // Autofac matches these NamedParameters to constructor parameters by name, so renaming
            // the view model's constructor parameters breaks this resolve at runtime.
            var detailedParamsViewModel = LifetimeScope.Resolve<LanvazaDetailedParamsViewModel>(
                new NamedParameter("elements", DeviceInfo.NumberOfInputChannels),
                new NamedParameter("deviceInfoProperty",
                    DeviceInfo.Properties.ToList()));

            lanleLorObjects.DetailedParams = detailedParamsViewModel;

            // Starting values for the write side: CallScene starts at 0 and SetScene at 128; later
            // CallScene changes recompute SetScene in LanvazaExtensionBaseWritePropertyChanged.
            _dataExtension.Data.Write.CallScene = 0;
            _dataExtension.Data.Write.SetScene = 128;
            _dataExtension.Data.Write.SetTravelTimeUp = 0.0;
            _dataExtension.Data.Write.SetTravelTimeDown = 0.0;
            _dataExtension.Data.Write.SetSlatTurnTime = 0;
            _dataExtension.Data.Write.SetSlatSteps = 0;

            for (var i = 0; i < DeviceInfo.NumberOfInputChannels; i++)
            {
                // Sets Position1 to Position4 of each channel to 0 so the read values have entries
                // before the device reports.
                SetValueOnAllProperties(PositionPropertyNamePreffix, 4, 0,
                    _dataExtension.DataExt[i].Read);
                _dataExtension.DataExt[i].Read.SceneNumber = Unavailable;

                // The values the old panel's up, stop and down buttons write through the
                // connection's Write; the description's request carries them to the channel.
                var write = _dataExtension.DataExt[i].Write;
                write.MoveUp = 0;
                write.MoveDown = 1;
                write.Stop = 0;
            }

            // The device type, formatted as two uppercase hex digits, selects the localized name;
            // type 10 looks up the key "0x0A".
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages[
                "0x" + DeviceInfo.DeviceType.ToString("X2")];

            // Combines the name and the version as "<name>/<version>".
            _commonData.Read.ApplicationName = string.Concat(DeviceBrandingData.ApplicationName, "/",
                GetApplicationVersion());

            // Each subscription here must be matched by the unsubscribe in UnloadExtension, or the
            // static handler keeps reacting to these data objects.
            foreach (var data in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Write).PropertyChanged +=
                    LanvazaExtensionBaseWritePropertyChanged;
            }            
        }

        /// <summary>
        /// Appends the properties whose FromVersion is not newer than the running application. For
        /// 1.2 and later it then widens one nine-byte default record to ten bytes.
        /// </summary>
        public override void LoadVersionDependantProperties(System.Version applicationVersion)
        {
            base.LoadVersionDependantProperties(applicationVersion);

            var deviceInfo = DeviceInfoExtension.LoadDeviceInfo(
                "lanleLor.Lanvaza.LANVAZA_NewProperties.knxml", GetType());

            // Properties with no FromVersion are always kept; one with "1.2" is dropped for
            // application 1.1. A FromVersion that Version.Parse cannot read throws here.
            deviceInfo.Properties = deviceInfo.Properties.Where(
                d => String.IsNullOrEmpty(d.FromVersion) || System.Version.Parse(d.FromVersion) <= applicationVersion).ToArray();

            DeviceInfoExtension.Append(DeviceInfo, deviceInfo);

            if (applicationVersion >= System.Version.Parse("1.2"))
            {
                // A widened property has 10 elements and a longer Data string, so it no longer
                // matches; repeated calls do not append more zeros.
                foreach (
                    var property in
                        DeviceInfo.Properties
                            .Where(d => d.Elements == 9 && d.Data == "0x50, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00"))
                {
                    property.Elements = 10;
                    property.Data = property.Data + ", 0x00";
                }
            }
        }

        /// <summary>
        /// Reacts only to CallScene, so its own SetScene assignment does not start another
        /// recomputation. Through dynamic, the sender's runtime type must expose CallScene and
        /// SetScene, or the call fails at runtime.
        /// </summary>
        private static void LanvazaExtensionBaseWritePropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CallScenePropertyName)
            {
                dynamic sceneNo = sender;
                sceneNo.SetScene = SetSceneValueConverter.ConvertBack(sceneNo.CallScene, typeof(int), null,
                    Thread.CurrentThread.CurrentCulture);
            }
        }

        public override Uri GetHelpUri()
        {
            // The resource name follows the UI culture; "de-DE" looks up
            // lanleLor.Lanvaza.Help.LANVAZAHelp_de-DE.html in this assembly.
            var resource = string.Format("lanleLor.Lanvaza.Help.LANVAZAHelp_{0}.html",
                Thread.CurrentThread.CurrentUICulture.Name);
            return base.GetHelpUri(
                System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resource));
        }

        public override Autofac.Module GetModule()
        {
            // A new module instance is created on each call.
            return new LanvazaModule();
        }

        public override void Load()
        {
            // Passes the current TriggerMode, so it must be set before Load is called.
            ViewModel = LifetimeScope.Resolve<LanvazaViewModel>(new NamedParameter("triggerMode",
                TriggerMode));

            ((LanvazaViewModel)ViewModel).NumberOfInputChannels = (byte)DeviceInfo.NumberOfInputChannels;

            // Reuses the 1.2 boundary of LoadVersionDependantProperties: newer applications get
            // the new scenes view model and inverted output, older ones the old model.
            if (System.Version.Parse(GetApplicationVersion()) >= System.Version.Parse("1.2"))
            {
                ((LanvazaViewModel)ViewModel).ScenesViewModel = LifetimeScope.Resolve<LanvazaScenesNewViewModel>();
                ((LanvazaViewModel)ViewModel).SupportsInvertedOutput = true;
            }
            else
            {
                ((LanvazaViewModel)ViewModel).ScenesViewModel = LifetimeScope.Resolve<LanvazaScenesOldViewModel>();
                ((LanvazaViewModel)ViewModel).SupportsInvertedOutput = false;

                foreach (var data in _dataExtension.DataExt)
                {
                    // Without inverted-output support, every channel is forced to Off so no stale
                    // inverted level remains.
                    data.Read.InvertedSwitchLevel = Off;
                }
            }
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            foreach (var data in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Write).PropertyChanged -=
                    LanvazaExtensionBaseWritePropertyChanged;
            }

            // The scenes view model is unloaded and cleared first, while ViewModel can still be
            // cast to reach it.
            if (ViewModel != null && ((LanvazaViewModel)ViewModel).ScenesViewModel != null)
            {
                ((LanvazaViewModel)ViewModel).ScenesViewModel.Unload();
                ((LanvazaViewModel)ViewModel).ScenesViewModel = null;
            }

            if (ViewModel != null)
            {
                ViewModel.Unload();
                ViewModel = null;
            }

            // Forces a collection after the handlers and view-model references have been dropped.
            GC.Collect();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keys are one-based: prefix "Position" with 4 writes Position1 to Position4. Existing
        /// keys are overwritten, and a count of 0 writes nothing.
        /// </summary>
        internal static void SetValueOnAllProperties(string preffix, int numberOfProperties, object value,
            IDictionary<string, object> dict)
        {
            for (var i = 0; i < numberOfProperties; i++)
            {
                dict[preffix + (i + 1)] = value;
            }
        }

        #endregion
    }
}
