/*
 * Opens a connection to a device, picks and initializes the matching extension, runs its
 * initialization under a progress view model, and then either loads the extension or tears the
 * connection down. MediateConnectionAndExtension drives the sequence: open the connection, start
 * automatic mode, choose the extension, set the speed, await initialization, schedule the initial
 * refreshable reads and load the extension on the dispatcher. The extension is chosen by device
 * type when the device has an application object, or otherwise by asking each loaded extension.
 * Every failure path after the connection opens stops the communication controller and closes the
 * connection before returning its result.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using System.Linq;
using System.Threading.Tasks;

namespace lanleLor.Base
{
	public class ConnectionAndExtensionMediator : IConnectionAndExtensionMediator
	{
		private readonly lanleLorContext _lanleLorContext;

		public ICommunicationController CommunicationController { get; }

		public IConnectionController ConnectionController { get; }

		public IExtensionsManager ExtensionsManager { get; }

		public IEventAggregator EventAggregator { get; }

		public IDispatcherService DispatcherService { get; }


		public ConnectionAndExtensionMediator(lanleLorContext lanleLorContext, IConnectionController connectionController, ICommunicationController communicationController, IExtensionsManager extensionManager, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
		{
            _lanleLorContext = lanleLorContext;
            CommunicationController = communicationController;
			ConnectionController = connectionController;
			ExtensionsManager = extensionManager;
			EventAggregator = eventAggregator;
			DispatcherService = dispatcherService;
		}

		/// <summary>
		/// Used only when the device has an application object: it selects the extension by device
		/// type and passes it the application version. A failed version check stops communication
		/// and returns DeviceNotSupportedDueToFirmware, and the caller then stops and closes as
		/// well. On success, ApplicationVersion must parse as System.Version, for example "1.2.3",
		/// or Version.Parse throws.
		/// </summary>
		private MediationResult FindAndInitializeExtensionForDeviceWithApplicationObject(out IExtension extension)
		{
			extension = ExtensionsManager.SetMatchingExtension(ConnectionController.DeviceType);
			if (extension == null)
				return MediationResult.NotSupportedDevice;
			
			extension.Initialize(_lanleLorContext, ConnectionController.ApplicationVersion);
			if (
				extension.CheckApplicationVersion(ConnectionController.ApplicationVersion,
					out string _) == false)
			{
				CommunicationController.Stop();
				return MediationResult.DeviceNotSupportedDueToFirmware;
			}

			extension.LoadVersionDependantProperties(System.Version.Parse(ConnectionController.ApplicationVersion));
			return MediationResult.Success;
		}

		/// <summary>
		/// Kept out of MediateConnectionAndExtension, so the busy screen's view model (a WPF type)
		/// is loaded only when an extension is initialized, not on the paths that refuse a device.
		/// </summary>
		private Task<ExtensionInitializationResult> StartExtensionInitialization(IExtension extension)
		{
			return new ExtensionInitializationProgressViewModel().Start(EventAggregator, DispatcherService, ConnectionController, CommunicationController, extension);
		}

		public async Task<MediationResultWithDescription> MediateConnectionAndExtension(string address)
		{
			// Any open result other than Success is returned at once, with the enum name as its
			// description.
			var createConnectionResult =
				ConnectionController.OpenConnection(address, "").OpenConnectionRequesStatus;
			if (createConnectionResult != MediationResult.Success)
				return new MediationResultWithDescription(createConnectionResult, createConnectionResult.ToString());


			CommunicationController.StartAutomaticMode();
			ExtensionInitializationResult extensionInitializationResult;
			
			IExtension extension;
			if (ConnectionController.DeviceHasAnApplicationObject)
			{
				var result = FindAndInitializeExtensionForDeviceWithApplicationObject(out extension);
				if (result != MediationResult.Success)
				{
					Logger.Logger.GetLogger()
						.LogWarning(
							$"Device with IA {ConnectionController.DeviceAddress} and device type 0x{ConnectionController.DeviceType:X4} is not supported.");
					CommunicationController.Stop();
					ConnectionController.CloseConnection();
					return new MediationResultWithDescription(result, string.Empty);
				}
			}
			else
			{
				// Without an application object, the first loaded extension that recognises the
				// device through the communication controller is used. It is initialized with the
				// version "-" and only then registered with the extensions manager.
				extension = ExtensionsManager.LoadedExtensions.FirstOrDefault(ext => ext.CheckIfConnectedDeviceIsHandledByThisExtension(CommunicationController));
				if (extension != null)
				{
					extension.Initialize(_lanleLorContext, "-");
					ExtensionsManager.SetMatchingExtension(extension);
				}
			}

			if (extension == null)
			{
				CommunicationController.Stop();
				ConnectionController.CloseConnection();
				return new MediationResultWithDescription(MediationResult.NotSupportedDevice, string.Empty);
			}

			// A simulated connection runs at Normal speed; a real device uses Slow.
			CommunicationController.SetCommunicationSpeed(CommunicationController.Communication.SimulationEnabled
				? CommunicationSpeed.Normal
				: CommunicationSpeed.Slow);
			// The refreshable reads below are scheduled only after initialization completes,
			// whatever its result.
			extensionInitializationResult = await StartExtensionInitialization(extension);
			

			if (extension.ReadRefreshablePropertiesOnStart)
			{
				Logger.Logger.GetLogger().LogInfo(
					"Reading refreshable properties for " + extension.DeviceInfo.DeviceName + " extension");
				var refreshableOperations =
					extension.GetRefreshableOperationsToLoadedInitially().ToArray();
				// Operations flagged Refresh are read cyclically and the rest once. For example,
				// three operations with one refreshable give two one-time reads and one cyclical
				// read.
				CommunicationController.Schedule(
					refreshableOperations.Where(opr => opr.DeviceInfoProperty.Refresh == false), Priority.Normal,
					ExecutionMode.OneTime);
				CommunicationController.Schedule(
					refreshableOperations.Where(opr => opr.DeviceInfoProperty.Refresh), Priority.Normal,
					ExecutionMode.Cyclical);
			}

			if (extensionInitializationResult == ExtensionInitializationResult.Success)
			{
				// Load is run through the dispatcher service, not on the thread that resumes after
				// the await.
				DispatcherService.Invoke(() => extension.Load());
			}
			else
			{
				// A timeout or locked device maps to PropertyInterfaceIsDisabled and Cancelled
				// maps to Cancelled. Any other failure maps to OtherError, with the initialization
				// result's name as its description.
				if (extensionInitializationResult == ExtensionInitializationResult.CommunicationTimeoutOrDeviceIsLocked)
				{
					CommunicationController.Stop();
					ConnectionController.CloseConnection();
					return new MediationResultWithDescription(MediationResult.PropertyInterfaceIsDisabled,
						string.Empty);
				}

				CommunicationController.Stop();
				ConnectionController.CloseConnection();
				if (extensionInitializationResult == ExtensionInitializationResult.Cancelled)
					return new MediationResultWithDescription(MediationResult.Cancelled, string.Empty);
				return new MediationResultWithDescription(MediationResult.OtherError,
					extensionInitializationResult.ToString());
			}

			return new MediationResultWithDescription(MediationResult.Success, string.Empty);
		}
	}
}
