/*
 * Base of every device plug-in. The program creates an extension with its IBranding (and the
 * minimum application version the extension accepts), calls OnCreate once, and when a device it
 * handles is connected calls Initialize(context, applicationVersion): the version is kept for
 * GetApplicationVersion, the overridable Initialize begins the extension's lifetime scope from the
 * program's container with the extension's module and its own data registered, and
 * ExtensionInitialized is raised; the access modes and operation factories that module registers
 * are handed to the program's, and the output picked in the extension's channel list becomes the
 * program's selected channel. While the extension is initialized, every value the device
 * answers is kept in its common data or its channels' data (filled first from the simulated device
 * in simulation mode). Unload ends the device's scheduled operations, runs the extension's
 * UnloadExtension and ends the scope.
 * In simulation mode the extension's simulated device comes from its simulation XML
 * (LoadSimulatedDevice) or is built in code, and answers the device type and version that the
 * connection reads from the application object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Extensibility
{
    public abstract class ExtensionBase : IExtension
    {
        #region Constants

        /// <summary>
        /// Alias under which the simulated device answers the application object (manufacturer,
        /// device type, version), the property the connection reads to learn the device type.
        /// </summary>
        public const string ApplicationPropertyName = "Application";

        private const byte ManufacturerCode = 0x02;

        #endregion

        #region Fields

        private readonly System.Version _minimumApplicationVersion;
        private string _applicationVersion;

        /// <summary>
        /// The properties as they were before the first version filter, so a later connection to
        /// a newer firmware gets back the properties an older one did not have.
        /// </summary>
        private DeviceInfoProperty[] _allVersionsProperties;

        /// <summary>
        /// The connected device's common values and its per-channel values; both are registered in
        /// the lifetime scope, so the view models resolved there share them.
        /// </summary>
        protected CommonData _commonData;
        protected DataExtension _dataExtension;

        /// <summary>
        /// The controller whose executed operations fill the data, from Initialize to Unload.
        /// </summary>
        private ICommunicationController _communicationController;

        /// <summary>
        /// The program's connection, which takes the channel list's selection.
        /// </summary>
        private IConnectionController _connectionController;
        private ChannelsListViewModel _channelsListViewModel;

        #endregion

        #region Constructors

        protected ExtensionBase(IBranding branding)
            : this(branding, null)
        {
        }

        protected ExtensionBase(IBranding branding, System.Version minimumApplicationVersion)
        {
            Branding = branding;
            _minimumApplicationVersion = minimumApplicationVersion;
            DeviceInfo = new DeviceInfo();
            DeviceBrandingData = new DeviceBrandingData();
            ReadRefreshablePropertiesOnStart = true;
            _commonData = new CommonData();
            _dataExtension = new DataExtension();
        }

        #endregion

        #region Properties

        public IBranding Branding { get; }

        public DeviceInfo DeviceInfo { get; protected set; }

        public DeviceBrandingData DeviceBrandingData { get; protected set; }

        public ViewModelBase ViewModel { get; protected set; }

        /// <summary>
        /// The output the user picks here is the program's selected channel (see Initialize).
        /// </summary>
        public ChannelsListViewModel ChannelsListViewModel
        {
            get { return _channelsListViewModel; }
            protected set
            {
                _channelsListViewModel = value;
                if (value != null && _connectionController != null)
                    JoinChannelsListToConnection();
            }
        }

        public SimulatedDevice SimulatedDevice { get; protected set; }

        public bool ReadRefreshablePropertiesOnStart { get; protected set; }

        /// <summary>
        /// The oldest application version the extension accepts; null accepts every version.
        /// </summary>
        protected System.Version MinimumApplicationVersion => _minimumApplicationVersion;

        /// <summary>
        /// Begun by Initialize from the program's container; ends with Unload.
        /// </summary>
        public ILifetimeScope LifetimeScope { get; protected set; }

        /// <summary>
        /// The program's help utilities, taken from the lifetime scope by Initialize.
        /// </summary>
        protected IHelpUtils HelpUtils { get; private set; }

        #endregion

        public event EventHandler ExtensionInitialized;

        #region Creation and initialization

        /// <summary>
        /// Called once by the extensions manager after the extension is created.
        /// </summary>
        public virtual void OnCreate()
        {
        }

        public void Initialize(lanleLorContext lanleLorContext, string applicationVersion)
        {
            _applicationVersion = applicationVersion;
            Initialize(lanleLorContext);
            ExtensionInitialized?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Initialize(lanleLorContext lanleLorContext)
        {
            _commonData = new CommonData();
            var numberOfChannels = Math.Max(DeviceInfo.NumberOfInputChannels, DeviceInfo.NumberOfOutputChannels);
            _dataExtension = new DataExtension
            {
                DataExt = Enumerable.Range(0, numberOfChannels).Select(channel => (IData)new Data()).ToArray()
            };

            LifetimeScope?.Dispose();
            LifetimeScope = lanleLorContext.Container.BeginLifetimeScope(RegisterExtensionComponents);
            HelpUtils = LifetimeScope.ResolveOptional<IHelpUtils>();
            // The access modes and operation factories the extension's module registers.
            PropertiesAccessModeBase.RegisterAccessModes(LifetimeScope.Resolve<IEnumerable<IPropertiesAccessMode>>());
            LifetimeScope.ResolveOptional<IOperationFactoryManager>()?.AddOperationFactories(LifetimeScope.Resolve<IEnumerable<IOperationFactory>>());
            JoinDataToCommunication();

            InitializeChannelsList();
            _connectionController = LifetimeScope.ResolveOptional<IConnectionController>();
            if (ChannelsListViewModel != null && _connectionController != null)
                JoinChannelsListToConnection();
        }

        /// <summary>
        /// Hands the list's selection (0 = first output) to the connection, now and on each change;
        /// a list with only a number of channels shows them numbered from 1. Kept apart, as the
        /// list is a WPF type.
        /// </summary>
        private void JoinChannelsListToConnection()
        {
            var channelsList = ChannelsListViewModel;
            var connectionController = _connectionController;
            if (channelsList.DeviceChannels == null)
                channelsList.DeviceChannels = Enumerable.Range(1, channelsList.NumberOfChannels).Select(channel => channel.ToString()).ToList();
            connectionController.SelectedChannel = channelsList.SelectedChannel;
            if (channelsList.ConnectionController == connectionController)
                return;

            channelsList.ConnectionController = connectionController;
            channelsList.SelectedChannelChanged += (sender, channel) => connectionController.SelectedChannel = channel;
        }

        /// <summary>
        /// The program registers the controller itself; where only its service is registered, the
        /// service's controller is taken.
        /// </summary>
        private void JoinDataToCommunication()
        {
            LeaveCommunication();
            _communicationController = LifetimeScope.ResolveOptional<ICommunicationController>()
                                       ?? LifetimeScope.ResolveOptional<ICommunicationControllerService>()?.ControllerInstance;
            if (_communicationController == null)
                return;

            _communicationController.OperationExecuted += StoreOperationResults;
            if (_communicationController.Communication.SimulationEnabled && SimulatedDevice != null)
            {
                SimulatedDevice.GetCommonData(_commonData.ReadAsDictionary);
                SimulatedDevice.GetChannelsData(_dataExtension.DataExt.Take(DeviceInfo.NumberOfInputChannels)
                    .Select(data => (object)data.Read).ToList());
            }
        }

        private void LeaveCommunication()
        {
            if (_communicationController != null)
                _communicationController.OperationExecuted -= StoreOperationResults;
            _communicationController = null;
        }

        /// <summary>
        /// Each successful result's value under its property's name: a property without channels
        /// in the common data, a channel property in the data of the channel the operation ran on
        /// (a simulated read of all channels gives each channel its own value).
        /// </summary>
        private void StoreOperationResults(object sender, OperationExecutedEventArgs e)
        {
            var channels = _dataExtension.DataExt;
            foreach (var result in e.Results.Where(result => result.Result == ExecutionResult.Success && result.Property != null))
            {
                var name = result.Property.Name;
                if (result.Property.ChannelsAware == null || result.Property.ChannelsAware == "NoChannels")
                    _commonData.ReadAsDictionary[name] = result.Value;
                else if (e.Operation is SimulationReadFromAllChannelsOperation && result.Value is IList<object> values)
                {
                    for (var channel = 0; channel < Math.Min(values.Count, channels.Length); channel++)
                        ((IDictionary<string, object>)(object)channels[channel].Read)[name] = values[channel];
                }
                else if (e.Channel < channels.Length)
                    ((IDictionary<string, object>)(object)channels[e.Channel].Read)[name] = result.Value;
            }
        }

        /// <summary>
        /// The extension's own objects go first, so a module that registers the same services
        /// overrides them.
        /// </summary>
        private void RegisterExtensionComponents(ContainerBuilder builder)
        {
            builder.RegisterInstance((object)this).As(typeof(IExtension), GetType()).ExternallyOwned();
            builder.RegisterInstance(DeviceInfo).ExternallyOwned();
            builder.RegisterInstance(DeviceBrandingData).ExternallyOwned();
            builder.RegisterInstance(_commonData).ExternallyOwned();
            builder.RegisterInstance(_dataExtension).ExternallyOwned();
            if (SimulatedDevice != null)
                builder.RegisterInstance(SimulatedDevice).ExternallyOwned();

            var module = GetModule();
            if (module != null)
                builder.RegisterModule(module);
        }

        public virtual Module GetModule()
        {
            return null;
        }

        /// <summary>
        /// Accepts every version when the extension names no minimum, otherwise versions from the
        /// minimum on. A version that cannot be read is refused.
        /// </summary>
        public virtual bool CheckApplicationVersion(string applicationVersion, out string message)
        {
            message = string.Empty;
            if (_minimumApplicationVersion == null)
                return true;

            if (!System.Version.TryParse(applicationVersion, out var version))
            {
                message = $"The application version '{applicationVersion}' of the device cannot be read.";
                return false;
            }

            if (version >= _minimumApplicationVersion)
                return true;

            message = $"{DeviceBrandingData.DeviceName ?? DeviceInfo.DeviceName} needs application version {_minimumApplicationVersion} or later; the device has {applicationVersion}.";
            return false;
        }

        /// <summary>
        /// Keeps the properties that exist in this application version: those without FromVersion
        /// and those whose FromVersion is not newer.
        /// </summary>
        public virtual void LoadVersionDependantProperties(System.Version applicationVersion)
        {
            if (_allVersionsProperties == null)
                _allVersionsProperties = DeviceInfo.Properties ?? new DeviceInfoProperty[0];

            DeviceInfo.Properties = _allVersionsProperties
                .Where(p => string.IsNullOrEmpty(p.FromVersion)
                            || !System.Version.TryParse(p.FromVersion, out var fromVersion)
                            || fromVersion <= applicationVersion)
                .ToArray();
        }

        /// <summary>
        /// Asked only for devices without an application object, whose type cannot tell the
        /// extension.
        /// </summary>
        public virtual bool CheckIfConnectedDeviceIsHandledByThisExtension(ICommunicationController communicationController)
        {
            return false;
        }

        public virtual Task PerformInitializationAfterConnectionIsEstablishedAsync(ICommunicationController communicationController, IExtensionInitializationProgressController progressController)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The description's properties marked to be read when the connection starts, each with
        /// the operation the program's factories build for its access mode (the busy screen
        /// schedules the requests' operations).
        /// </summary>
        public virtual IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var operationFactoryManager = LifetimeScope?.ResolveOptional<IOperationFactoryManager>();
            var simulationMode = _communicationController?.Communication.SimulationEnabled ?? false;
            return (DeviceInfo.Properties ?? new DeviceInfoProperty[0])
                .Where(p => p.ReadOnConnectionInit)
                .Select(p => new OperationRequest(p))
                .Select(request => operationFactoryManager?.GetOperation(request, request.DeviceInfoProperty.PropertiesAccessMode, DeviceInfo, false, simulationMode) is IOperation operation
                    ? new OperationRequest(operation)
                    : request)
                .ToArray();
        }

        /// <summary>
        /// The readable properties not read at connection start; the mediator reads those with
        /// Refresh cyclically and the others once.
        /// </summary>
        public virtual IEnumerable<IOperationRequest> GetRefreshableOperationsToLoadedInitially()
        {
            return (DeviceInfo.Properties ?? new DeviceInfoProperty[0])
                .Where(p => !p.ReadOnConnectionInit && !p.WriteOnly)
                .Select(p => (IOperationRequest)new OperationRequest(p))
                .ToArray();
        }

        protected string GetApplicationVersion()
        {
            return _applicationVersion;
        }

        /// <summary>
        /// The version as "major.minor" from a value read from the device: the application object's
        /// bytes (version in the last byte, major and minor in its nibbles), the version byte
        /// itself, or a version already in text.
        /// </summary>
        public static string GetApplicationVersion(object applicationVersion)
        {
            switch (applicationVersion)
            {
                case null:
                    return string.Empty;
                case string text:
                    return text;
                case byte[] bytes:
                    return bytes.Length == 0 ? string.Empty : FormatVersion(bytes[bytes.Length - 1]);
                case IConvertible number:
                    return FormatVersion((byte)(Convert.ToInt64(number) & 0xFF));
                default:
                    return applicationVersion.ToString();
            }
        }

        private static string FormatVersion(byte version)
        {
            return $"{version >> 4}.{version & 0x0F}";
        }

        #endregion

        #region Loading and unloading

        public abstract void Load();

        public void Unload(IEventAggregator eventAggregator)
        {
            // The device's scheduled reads end with it, so none runs against the next device.
            _communicationController?.Clear(false);
            LeaveCommunication();
            UnloadExtension(eventAggregator);
            LifetimeScope?.Dispose();
        }

        protected virtual void UnloadExtension(IEventAggregator eventAggregator)
        {
            ViewModel?.Unload();
            ViewModel = null;
        }

        public virtual void OnDisconnect()
        {
        }

        /// <summary>
        /// Called by Initialize for extensions that fill their channel list themselves.
        /// </summary>
        public virtual void InitializeChannelsList()
        {
        }

        /// <summary>
        /// One channel per tab of the view model; choosing a channel shows its tab.
        /// </summary>
        protected void InitializeChannelsList(ExtensionViewModelBase extensionViewModel)
        {
            var tabs = extensionViewModel.ExtensionTabsViewModels ?? new List<TabItemViewModelBase>();
            var channelsListViewModel = new ChannelsListViewModel
            {
                ChannelsHeader = LocalizableStrings.Instance.GetString("ChannelsHeader"),
                DeviceChannels = tabs.Select(tab => tab.Caption).ToList(),
                NumberOfChannels = tabs.Count
            };
            channelsListViewModel.SelectedChannelChanged += (sender, channelIndex) =>
            {
                if (channelIndex < tabs.Count)
                    extensionViewModel.Channel = channelIndex;
            };
            ChannelsListViewModel = channelsListViewModel;

            if (tabs.Count > 0)
                extensionViewModel.Channel = 0;
        }

        #endregion

        #region Branding

        public virtual string GetProductLine(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Jaeger && DeviceBrandingData.IsJaegerSupported)
                return DeviceBrandingData.JaegerDeviceName;
            return DeviceBrandingData.DeviceName ?? DeviceInfo.DeviceName;
        }

        public virtual string GetProductRange(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Jaeger && DeviceBrandingData.IsJaegerSupported)
                return DeviceBrandingData.JaegerProductRange?.Name ?? DeviceBrandingData.JaegerProductRangeName;
            return DeviceBrandingData.ProductRange?.Name ?? DeviceBrandingData.ProductRangeName;
        }

        public virtual bool IsSupportedInCurrentBranding(BrandingMode brandingMode)
        {
            return true;
        }

        /// <summary>
        /// The firmwares listed for the product line in the extension's product ranges.
        /// </summary>
        protected virtual IEnumerable<string> GetSupportedDevices(string productLine)
        {
            return new[] { DeviceBrandingData.ProductRange, DeviceBrandingData.JaegerProductRange }
                .Where(range => range?.Products != null)
                .SelectMany(range => range.Products)
                .Where(line => line.Name == productLine)
                .SelectMany(line => line.SupportedFirmwares ?? Enumerable.Empty<string>());
        }

        #endregion

        #region Help

        public virtual Uri GetHelpUri()
        {
            return null;
        }

        /// <summary>
        /// Writes an embedded help page to a temporary file and returns its address; a missing
        /// page gives null.
        /// </summary>
        protected Uri GetHelpUri(Stream helpStream)
        {
            if (helpStream == null)
                return null;

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            using (helpStream)
            using (var file = File.Create(path))
            {
                helpStream.CopyTo(file);
            }
            return new Uri(path);
        }

        #endregion

        #region Simulation

        /// <summary>
        /// Gives the simulated device, if the extension has one, the application object with the
        /// extension's device type and version 1.0 (raised to the minimum, see below).
        /// </summary>
        public virtual void InitializeSimulationMode()
        {
            if (SimulatedDevice == null)
                return;

            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 0x10);
        }

        /// <summary>
        /// The application object as the device sends it: manufacturer (2 bytes), device type
        /// (2 bytes, high first) and the version byte (major and minor in its nibbles, 0x10 = 1.0).
        /// The program's own simulated device runs a version the extension accepts: a version
        /// below the extension's minimum is raised to it (a device on the bus is still checked).
        /// </summary>
        protected void RegisterSimulatedApplicationProperty(ushort deviceType, byte applicationVersion)
        {
            if (_minimumApplicationVersion != null)
                applicationVersion = Math.Max(applicationVersion, (byte)((_minimumApplicationVersion.Major << 4) | (_minimumApplicationVersion.Minor & 0x0F)));
            SimulatedDevice.RegisterSimulatedProperty(ApplicationPropertyName,
                new byte[] { 0x00, ManufacturerCode, (byte)(deviceType >> 8), (byte)(deviceType & 0xFF), applicationVersion });
        }

        /// <summary>
        /// Reads a simulated device from the simulation XML embedded in the extension's assembly
        /// (or the assembly of one of its base classes); the caller initializes it.
        /// </summary>
        protected SimulatedDevice LoadSimulatedDevice(string resourceName)
        {
            for (var type = GetType(); type != null && type != typeof(ExtensionBase); type = type.BaseType)
            {
                using (var stream = type.Assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream != null)
                        return (SimulatedDevice)new XmlSerializer(typeof(SimulatedDevice)).Deserialize(stream);
                }
            }

            throw new FileNotFoundException($"Simulation data {resourceName} is not embedded in {GetType().Assembly.GetName().Name}.", resourceName);
        }

        #endregion
    }
}
