/*
 * A device plug-in: it describes the devices it handles, takes part in connecting to one, builds
 * its view model and, in simulation mode, supplies the simulated device.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Interfaces
{
    public interface IExtension
    {
        DeviceInfo DeviceInfo { get; }
        DeviceBrandingData DeviceBrandingData { get; }
        ViewModelBase ViewModel { get; }
        ChannelsListViewModel ChannelsListViewModel { get; }
        SimulatedDevice SimulatedDevice { get; }
        bool ReadRefreshablePropertiesOnStart { get; }

        /// <summary>
        /// A plain event without data.
        /// </summary>
        event EventHandler ExtensionInitialized;

        void OnCreate();
        void Initialize(lanleLorContext lanleLorContext, string applicationVersion);
        /// <summary>
        /// Returns false to reject the version. C# requires message to be assigned on every return
        /// path.
        /// </summary>
        bool CheckApplicationVersion(string applicationVersion, out string message);
        /// <summary>
        /// Takes a parsed System.Version, while CheckApplicationVersion gets the version as text.
        /// </summary>
        void LoadVersionDependantProperties(System.Version applicationVersion);
        /// <summary>
        /// Gets the communication controller, so the extension can query the device itself before
        /// it answers.
        /// </summary>
        bool CheckIfConnectedDeviceIsHandledByThisExtension(ICommunicationController communicationController);
        IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting();
        IEnumerable<IOperationRequest> GetRefreshableOperationsToLoadedInitially();
        /// <summary>
        /// The progress controller's ReportOperationExecution methods let the extension list each
        /// step with its ExecutionResult.
        /// </summary>
        Task PerformInitializationAfterConnectionIsEstablishedAsync(ICommunicationController communicationController, IExtensionInitializationProgressController progressController);
        void Load();
        /// <summary>
        /// Receives Prism's event aggregator, the hub through which the extension's published
        /// events are subscribed and unsubscribed.
        /// </summary>
        void Unload(IEventAggregator eventAggregator);
        void OnDisconnect();
        /// <summary>
        /// IRegisteredSimulatedDevices gathers SimulatedDevice values from extensions once they
        /// have set up their simulation.
        /// </summary>
        void InitializeSimulationMode();
        /// <summary>
        /// SimulatedDevicesGroup uses a product range as its group name and product lines as its
        /// device addresses, and both depend on the branding.
        /// </summary>
        string GetProductLine(BrandingMode brandingMode);
        string GetProductRange(BrandingMode brandingMode);
        bool IsSupportedInCurrentBranding(BrandingMode brandingMode);
        Uri GetHelpUri();
    }
}
