/*
 * Plugs a single-channel device into the host extension framework. The constructor fills the
 * device identity from the active branding. After a connection, the requests from
 * GetOperationRequestsToBeExecutedAfterConnecting read database values and device-service values
 * into two dictionaries. Load then hands both dictionaries to the resolved
 * LorviviaExtensionViewModel, so it must run only after those requests have completed. The class
 * also registers itself as the communication situation handler: the first failed command becomes a
 * full disconnect with no retries, and UnloadExtension clears the caches and detaches the handler.
 * Simulation mode builds a simulated device from preset property values instead.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using lanleLor.Base.Interfaces.Communication;
using Extension.Lorvivia.Communication;
using Extension.Lorvivia.IoC;
using Extension.Lorvivia.Localization;
using lanleLor.Base;
using Autofac;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.ViewModels;
using DbService = Extension.Lorvivia.Model.Services.DbService;
using DeviceService = Extension.Lorvivia.Model.Services.DeviceService;
using Extension.Lorvivia.ViewModel;

namespace Extension.Lorvivia.Extensions
{
    /// <summary>
    /// Serves as both the extension entry point and the failure policy for communication commands;
    /// the two roles share the controllers injected in the constructor.
    /// </summary>
    public class LorviviaExtension : ExtensionBase, ICommunicationSituationHandler
    {
        /// <summary>
        /// Device type code written into DeviceInfo and passed to the simulated device; the
        /// simulated TypeDesignation string carries the same digits.
        /// </summary>
        public const ushort DeviceType = 41153;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ICommunicationController _communicationController;
        private readonly IConnectionController _connectionController;
        /// <summary>
        /// Values read after connecting, keyed by database function; besides the numeric reads it
        /// also holds the Remote and Manufacturer name bytes. Request callbacks fill it, Load reads
        /// it and UnloadExtension empties it.
        /// </summary>
        private readonly Dictionary<DbService, IEnumerable<byte>> _deviceConfiguration = new Dictionary<DbService, IEnumerable<byte>>();
        /// <summary>
        /// Device-service replies keyed by function; LorviviaExtensionViewModel.Initialize indexes
        /// the GetLanleLorAccessMode entry directly, so that entry must be present before Load
        /// runs.
        /// </summary>
        private readonly Dictionary<DeviceService, IEnumerable<byte>> _etsConfiguration = new Dictionary<DeviceService, IEnumerable<byte>>();

        /// <summary>
        /// Runs once, before the first instance is created, and merges the extension's XAML
        /// resource dictionary into the application resources.
        /// </summary>
        static LorviviaExtension()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Lorvivia;component/Views/View.xaml");
        }

        /// <summary>
        /// Stores the controllers that the failure handler uses and fills DeviceInfo; the channel
        /// counts are fixed at one input and one output.
        /// </summary>
        public LorviviaExtension(IBranding branding, IMessageBoxService messageBoxService, ICommunicationController communicationController, IConnectionController connectionController)
            : base(branding, new System.Version("1.0"))
        {
            _messageBoxService = messageBoxService;
            _communicationController = communicationController;
            _connectionController = connectionController;
            DeviceBrandingData.ApplicationName = "Split Unit Gateway";
            // Makes the same branding-to-product-line choice as GetProductLine: ModelA and Ja get
            // their own strings, and every other mode falls back to the last one.
            var productLine = branding.CurrentBranding == BrandingMode.ModelA ? "6186/40" : 
                              (branding.CurrentBranding == BrandingMode.Ja ? "SUG/U 1.41" : "SUG/U 1.1");
            DeviceInfo.DeviceType = DeviceType;
            DeviceInfo.DeviceName = productLine;
            DeviceInfo.NumberOfInputChannels = 1;
            DeviceInfo.NumberOfOutputChannels = 1;
        }

        /// <summary>
        /// Builds the simulated device from preset property values, then initializes it and
        /// registers the polling parameter.
        /// </summary>
        public override void InitializeSimulationMode()
        {
            // Keys follow the pattern Read.<Service>.<Function> and are built with nameof, so
            // renaming an enum member also renames its key; values are space-separated decimal
            // byte lists. Channel 0 is the only channel and has no channel-specific values.
            SimulatedDevice = new SimulatedDevice(Branding, 1, DeviceType, this)
            {
                AllChannelsDefaultValues = new List<PropertyValue>(),
                CommonDefaultValues = new List<PropertyValue> {
                    new PropertyValue{ Name = Model.Property.Application, Value = "0" },
                    new PropertyValue{ Name = Model.Property.Manufacturer, Value = "0" },
                    new PropertyValue{ Name = Model.Property.ApplicationVersion, Value = "0 2 160 88 16" },
                    new PropertyValue{ Name = Model.Property.TypeDesignation, Value = "41153" },
                    new PropertyValue{ Name = Model.Property.Manufacturer, Value = "0" },
                    new PropertyValue{ Name =Model.Property.ApplicationName , Value = "Split Unit Gateway" },
                    new PropertyValue{ Name = Model.Property.ProgrammingMode, Value="0" },
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.Manufacturer)}", Value = "7 65 73 82 87 69 76 76 32 32 32 32 32 32 32 32 32 32 32 32 32"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.RemoteName)}", Value = "3 82 67 52 32 32 32 32 32 32 32 31 240 35 3 16 30 1 1 1 32"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DbService)}.{nameof(Model.Services.DbService.NumberOfOperatingModes)}", Value = "31" },
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DbService)}.{nameof(Model.Services.DbService.FanMapping)}", Value = "51 5" },
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DbService)}.{nameof(Model.Services.DbService.Swing)}", Value = "255" },
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DbService)}.{nameof(Model.Services.DbService.TempMin)}", Value = "18" },
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DbService)}.{nameof(Model.Services.DbService.TempMax)}", Value = "36" },
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DbService)}.{nameof(Model.Services.DbService.Silent)}", Value = "1" },
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DbService)}.{nameof(Model.Services.DbService.EntryVersion)}", Value = "2" },

                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetTempLimit)}", Value = "1 16 33"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetTempLimitState)}", Value = "1 33 16"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetSilentEnabledInEts)}", Value = "1"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetSwingEnabledInEts)}", Value = "1"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetScenesEnabledInEts)}", Value = "1"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetForceOperationEnabledInEts)}", Value = "1"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetWindowContactEnabledInEts)}", Value = "1"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetPresenceEnabledInEts)}", Value = "1"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetDelaySwitchOffEnabledInEts)}", Value = "1"},
                    new PropertyValue {Name = $"{nameof(Model.Property.Read)}.{nameof(Model.Property.DeviceService)}.{nameof(Model.Services.DeviceService.GetLanleLorAccessMode)}", Value = "2"},
                },
                SpecificChannelDefaultValues = new List<ChannelDefaultValues>
                {
                    new ChannelDefaultValues {ChannelNumber = 0, DefaultValues = new List<PropertyValue>()}
                }
            };

            // Runs after the object initializer, so the default value lists are already set when
            // Initialize is called.
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);

            // Registers the Polling device parameter for this device type as an application
            // property of the simulated device.
            RegisterSimulatedApplicationProperty(DeviceType, (byte) Model.DeviceParameter.Polling);
        }

        public override Module GetModule()
        {
            return new LorviviaModule();
        }

        /// <summary>
        /// Resolves the view model from the extension's Autofac scope and seeds it with the cached
        /// replies. A missing access-mode entry makes Initialize throw KeyNotFoundException.
        /// </summary>
        public override void Load()
        {
            var viewModel = LifetimeScope.Resolve<LorviviaExtensionViewModel>();
            viewModel.Initialize(_etsConfiguration, _deviceConfiguration);

            // From here on, communication failures are routed to ShouldContinueAfterFirstFailure
            // and ShouldAttemptAgainAfterFailure of this instance.
            _communicationController.CommunicationSituationHandler = this;

            ViewModel = viewModel;

            InitializeChannelsList(viewModel);
            // The channel list header is hidden after the list has been initialized.
            ChannelsListViewModel.HeaderVisibility = System.Windows.Visibility.Collapsed;
        }


        /// <summary>
        /// Returns one read request per listed database function and per listed device service,
        /// followed by the two name reads; each callback stores its reply bytes in the matching
        /// cache. Because Dictionary.Add throws on an existing key, these requests must complete at
        /// most once between two UnloadExtension calls.
        /// </summary>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var requestsProvider = new RequestsProvider();

            // Database functions whose values are cached here; Remote and Manufacturer are filled
            // by the name requests further down instead.
            var dbMessageFunctionsToBeCached = new[]
            {
                DbService.NumberOfOperatingModes,
                DbService.TempMin, DbService.TempMax,
                DbService.FanMapping,
                DbService.Swing,
                DbService.Silent
            };

            var deviceFunctionsToBeChached = new[]
            {
                DeviceService.GetTempLimit,
                DeviceService.GetSilentEnabledInEts,
                DeviceService.GetSwingEnabledInEts,
                DeviceService.GetScenesEnabledInEts,
                DeviceService.GetForceOperationEnabledInEts,
                DeviceService.GetWindowContactEnabledInEts,
                DeviceService.GetPresenceEnabledInEts,
                DeviceService.GetDelaySwitchOffEnabledInEts,
                DeviceService.GetFanStageControl,
                DeviceService.GetLanleLorAccessMode
            };

            var requests = new List<IOperationRequest>();
            // AddRange enumerates the Select at once, so every request object is created here;
            // each lambda captures its own dbFunction, so each reply lands under the right key.
            requests.AddRange(dbMessageFunctionsToBeCached.Select(dbFunction =>
            {
                return requestsProvider.CreateReadDataFromDbRequest(dbFunction, response =>
                {
                    _deviceConfiguration.Add(dbFunction, response);
                }, 100);
            }));
            
            requests.AddRange(deviceFunctionsToBeChached.Select(
                deviceService => requestsProvider.CreateReadDeviceService(deviceService, response =>
                         {
                             _etsConfiguration.Add(deviceService, response);
                         }, 100)));

            // The name reads store their bytes under DbService keys, so OverviewViewModel decodes
            // them in the same HandleDbService switch as the other database values.
            requests.Add(requestsProvider.CreateReadNameRequest(remoteName =>
            {
                _deviceConfiguration.Add(DbService.Remote, remoteName);
            }, Name.RemoteName));

            requests.Add(requestsProvider.CreateReadNameRequest(manufacturer =>
            {
                _deviceConfiguration.Add(DbService.Manufacturer, manufacturer);
            }, Name.Manufacturer));

            return requests;
        }

        /// <summary>
        /// Clearing both caches lets the next connection refill them without duplicate-key
        /// exceptions; detaching the handler means this instance no longer receives communication
        /// failures.
        /// </summary>
        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            _deviceConfiguration.Clear();
            _etsConfiguration.Clear();

            _communicationController.CommunicationSituationHandler = null;

            ViewModel = null;
            ChannelsListViewModel = null;
        }

        /// <summary>
        /// Treats the first failed command as fatal. It stops communication, calls Clear(false),
        /// closes the connection and informs the user, then returns false so the command does not
        /// continue.
        /// </summary>
        public bool ShouldContinueAfterFirstFailure(ICommunicationCommand communicationCommand)
        {
            _communicationController.Stop();
            _communicationController.Clear(false);
            _connectionController.CloseConnection();
            _messageBoxService.ShowInformation(LocalizableStrings.Messages["EtsApplicationUpload"].ToString(), "Disconnecting", true);
            return false;
        }
        /// <summary>
        /// Always false, so a failed command is never retried.
        /// </summary>
        public bool ShouldAttemptAgainAfterFailure(ICommunicationCommand communicationCommand, int numberOfFailedAttempts)
        {
            return false;
        }

        /// <summary>
        /// ModelA gets its own range string; every other branding, including Ja, shares the other
        /// one.
        /// </summary>
        public override string GetProductRange(BrandingMode brandingMode)
        {
            return brandingMode == BrandingMode.ModelA ? "6186" : "SUG/U";
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            switch (brandingMode)
            {
                case BrandingMode.ModelA:
                    return "6186/40";
                case BrandingMode.Ja:
                    return "SUG/U 1.41";
                default:
                    return "SUG/U 1.1";
            }
        }

        /// <summary>
        /// Every branding except Basic is supported.
        /// </summary>
        public override bool IsSupportedInCurrentBranding(BrandingMode brandingMode)
        {
            return brandingMode != BrandingMode.Basic;
        }
    }
}
