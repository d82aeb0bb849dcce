/*
 * Connects one device model TDev to the extension host. The constructor records the DeviceType and
 * output count. After connecting, the host receives the device's initial configuration reads as
 * operation requests, and Load builds the view model from the same lifetime scope. In simulation
 * mode it registers canned replies keyed by the same Command.Render text that UdsDeviceBase passes
 * to BuildOperation. Defaults for branding support and product range live here for subclasses to
 * override.
 */
using Autofac;
using Extension.Uds.IoC;
using Extension.Uds.Devices;
using Extension.Uds.Model;
using Extension.Uds.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Uds.Extensions
{
	public abstract class UdsExtension<TDev> : ExtensionBase where TDev : IUdsDevice
	{
		/// <summary>
		/// Output count that is written into the simulated configuration and output-status replies.
		/// </summary>
		private readonly byte _numberOfOutputs;

		/// <summary>
		/// A static constructor in a generic class runs once per closed type, so the view resource
		/// dictionary is added once for each TDev in use.
		/// </summary>
		static UdsExtension()
		{
			ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Uds;component/View/Views.xaml");
		}

		public UdsExtension(IBranding branding, ushort deviceType, byte numberOfOutputs) : base(branding, new System.Version("1.0"))
		{
			DeviceInfo.DeviceType = deviceType;
			_numberOfOutputs = numberOfOutputs;
		}

		/// <summary>
		/// Each canned reply begins with its command byte. The configuration reply puts
		/// _numberOfOutputs at indexes 1 and 2, and the output-status reply puts it at index 1,
		/// which OutputsStatuses reads as the count: with two outputs, only 6 and 1 are decoded, as
		/// MainsFault and OverTemperature. Channel replies exist for channels 0 to 5 whatever the
		/// output count; a device only requests channels below its NumberOfChannels.
		/// </summary>
		public override void InitializeSimulationMode()
		{
			// Must be created before the registrations below, all of which go through it.
			SimulatedDevice = new SimulatedDevice(Branding, 1, DeviceInfo.DeviceType, this);

			RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 16);
			
			//read device configuration command
			SimulatedDevice.RegisterSimulatedProperty(Command.ReadDeviceConfiguration.Render(), new byte[] { 1, _numberOfOutputs, _numberOfOutputs, 1, 2, 4, 8, 32, 32 });

			//read chanel 0 configuration
			SimulatedDevice.RegisterSimulatedProperty(Command.ReadChannelConfiguration.Render(0), new byte[] { 2, 0, 128, 0, 0, 0 });
			//read chanel 1 configuration
			SimulatedDevice.RegisterSimulatedProperty(Command.ReadChannelConfiguration.Render(1), new byte[] { 2, 1, 128, 0, 0, 0 });
			//read chanel 2 configuration
			SimulatedDevice.RegisterSimulatedProperty(Command.ReadChannelConfiguration.Render(2), new byte[] { 2, 2, 128, 0, 0, 0 });
			//read chanel 3 configuration
			SimulatedDevice.RegisterSimulatedProperty(Command.ReadChannelConfiguration.Render(3), new byte[] { 2, 3, 0, 0, 0, 0 });
			//read chanel 4 configuration
			SimulatedDevice.RegisterSimulatedProperty(Command.ReadChannelConfiguration.Render(4), new byte[] { 2, 4, 128, 0, 0, 0 });
			//read chanel 5 configuration
			SimulatedDevice.RegisterSimulatedProperty(Command.ReadChannelConfiguration.Render(5), new byte[] { 2, 5, 128, 0, 0, 0 });

			//read chanel 0 status
			SimulatedDevice.RegisterSimulatedProperty(Command.QueryChannelRuntimeStatus.Render(0), new byte[] { 5, 0, 4, 123, 6 });
			//read chanel 1 status
			SimulatedDevice.RegisterSimulatedProperty(Command.QueryChannelRuntimeStatus.Render(1), new byte[] { 5, 1, 10, 27, 0 });
			//read chanel 2 status
			SimulatedDevice.RegisterSimulatedProperty(Command.QueryChannelRuntimeStatus.Render(2), new byte[] { 5, 2, 0, 82, 9 });
			//read chanel 3 status
			SimulatedDevice.RegisterSimulatedProperty(Command.QueryChannelRuntimeStatus.Render(3), new byte[] { 5, 3, 4, 33, 4 });
			//read chanel 4 status
			SimulatedDevice.RegisterSimulatedProperty(Command.QueryChannelRuntimeStatus.Render(4), new byte[] { 5, 4, 3, 44, 1 });
			//read chanel 5 status
			SimulatedDevice.RegisterSimulatedProperty(Command.QueryChannelRuntimeStatus.Render(5), new byte[] { 5, 5, 1, 0, 3 });

			// read outputs status
			SimulatedDevice.RegisterSimulatedProperty(Command.QueryOutputStatus.Render(), new byte[] { 8, _numberOfOutputs, 6, 1, 2, 3, 4, 5 });
		}

		/// <summary>
		/// Default range for every branding; Uds4FoldBasic210WExtension overrides it for
		/// ComponentProject.
		/// </summary>
		public override string GetProductRange(BrandingMode brandingMode)
		{
			return "UD/S";
		}

		/// <summary>
		/// Any other branding is unsupported unless a subclass overrides this, as
		/// Uds2FoldPremium315WExtension does.
		/// </summary>
		public override bool IsSupportedInCurrentBranding(BrandingMode brandingMode)
		{
			return brandingMode == BrandingMode.ExtensionDefault ||
					brandingMode == BrandingMode.JaldeMex;
		}

		public override Autofac.Module GetModule()
		{
			return new UdsModule<TDev>();
		}

		public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
		{
			// Resolves TDev from the lifetime scope and wraps each initial read lazily, keeping
			// the device-configuration read ahead of the channel reads.
			return LifetimeScope.Resolve<TDev>()
							.CreateOperationsToReadInitially()
							.Select(op => new OperationRequest(op));
		}

		public override void Load()
		{
			// The channel list is filled before the view model is published through ViewModel.
			var viewModel = LifetimeScope.Resolve<UdsExtensionViewModel<TDev>>();
			InitializeChannelsList(viewModel);
			ViewModel = viewModel;
		}

		protected override void UnloadExtension(IEventAggregator eventAggregator)
		{
		}
	}
}
