/*
 * Base of the old-generation light device extensions (DALI gateways, DLR/x, LR/S). The device type
 * picks the device's entry in DefaultDescription: its names under both brands, its product ranges
 * and the application versions it supports. Initialize chooses the description of the connected
 * application version, Load builds the navigation of device pages from it (through the module's
 * LightNavigationChannelsViewModel.Factory) and shows its panel. The simulated device comes from
 * the simulation resource the subclass names. The views of the device pages (Views/Pages.xaml) are
 * added to the application resources once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.GUI.Utils;
using lanleLor.Extensibility;
using lanleLor.Talmevio.ViewModels.Navigation;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio
{
	public abstract class TalmevioExtensionBase : ExtensionBase
	{
		#region Fields

		private readonly string _simulatedDeviceResourceName;
		private readonly byte _numberOfChannels;
		private LightNavigationChannelsViewModel _channels;

		#endregion

		#region Constructors

		static TalmevioExtensionBase()
		{
			ResourceTools.AddResourceDictionary("pack://application:,,,/lanleLor.Talmevio;component/Views/Pages.xaml");
		}

		protected TalmevioExtensionBase(IBranding branding, ushort deviceType, byte numberOfChannels, string simulatedDeviceResourceName)
			: base(branding)
		{
			_simulatedDeviceResourceName = simulatedDeviceResourceName;
			_numberOfChannels = numberOfChannels;

			Description = DefaultDescription.SupportedDevices.FirstOrDefault(d => d.DeviceType == deviceType);

			DeviceInfo.DeviceType = deviceType;
			DeviceInfo.NumberOfOutputChannels = numberOfChannels;
			DeviceInfo.DeviceName = Description?.DeviceName;
			DeviceBrandingData.DeviceName = Description?.DeviceName;
			DeviceBrandingData.ProductRangeName = Description?.ProductRangeName;
			DeviceBrandingData.JaegerDeviceName = Description?.JaegerDeviceName;
			DeviceBrandingData.JaegerProductRangeName = Description?.JaegerProductRangeName;
			DeviceBrandingData.IsJaegerSupported = !string.IsNullOrEmpty(Description?.JaegerDeviceName);
			DeviceDescription = Description?.SupportedApplications?.LastOrDefault();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The device's entry in DefaultDescription (null for a device type it does not list).
		/// </summary>
		protected DeviceDescription Description { get; }

		/// <summary>
		/// The description of the connected application version; until Initialize, the newest one.
		/// </summary>
		public LightDeviceDescription DeviceDescription { get; protected set; }

		#endregion

		#region Branding

		/// <summary>
		/// The product range of this device under the given product line name (its own name or the
		/// second brand's), listing the application versions the device supports.
		/// </summary>
		protected ProductRange GetTALMEVIOProductDescription(string productLineName)
		{
			var rangeName = productLineName == Description?.JaegerDeviceName
				? Description?.JaegerProductRangeName
				: Description?.ProductRangeName;
			return GetProductRange(rangeName, productLineName, DeviceBrandingData.ApplicationName);
		}

		/// <summary>
		/// A product range with one product line, the device, supported with the application
		/// versions of its description; the application name is the line's application.
		/// </summary>
		protected ProductRange GetProductRange(string productRangeName, string deviceName, string applicationName)
		{
			var line = new ProductLine(deviceName)
			{
				SupportedFirmwares = GetDescriptionVersions()
			};
			return new ProductRange(productRangeName ?? deviceName) { Products = new List<ProductLine> { line } };
		}

		private IEnumerable<string> GetDescriptionVersions()
		{
			return (Description?.SupportedApplications ?? new LightDeviceDescription[0])
				.SelectMany(a => a.SupportedApplicationVersions ?? new System.Version[0])
				.Select(v => v.ToString(2))
				.Distinct()
				.ToList();
		}

		#endregion

		#region Creation and initialization

		/// <summary>
		/// Accepts the application versions the device's description lists.
		/// </summary>
		public override bool CheckApplicationVersion(string applicationVersion, out string message)
		{
			if (GetSupportedDevices(DeviceBrandingData.DeviceName).Contains(applicationVersion))
			{
				message = string.Empty;
				return true;
			}
			message = LocalizableStrings.Messages["FirmwareVersionError"].ToString();
			return false;
		}

		public override void Initialize(lanleLorContext lanleLorContext)
		{
			if (Description != null && System.Version.TryParse(GetApplicationVersion(), out var applicationVersion))
			{
				DeviceDescription = Description.FindDescription(applicationVersion) ?? DeviceDescription;
			}
			base.Initialize(lanleLorContext);
		}

		public override Module GetModule()
		{
			return TalmevioModule.GetTalmevioModule(true);
		}

		#endregion

		#region Loading and unloading

		public override void Load()
		{
			_channels = LifetimeScope.Resolve<LightNavigationChannelsViewModel.Factory>()(DeviceDescription);
			ChannelsListViewModel = _channels;
			ViewModel = _channels.Panel;
		}

		protected override void UnloadExtension(IEventAggregator eventAggregator)
		{
			_channels?.Unload();
			_channels = null;
			ChannelsListViewModel = null;
			ViewModel = null;
		}

		#endregion

		#region Simulation

		public override void InitializeSimulationMode()
		{
			if (string.IsNullOrEmpty(_simulatedDeviceResourceName))
			{
				SimulatedDevice = new SimulatedDevice(Branding, _numberOfChannels, DeviceInfo.DeviceType, this);
			}
			else
			{
				SimulatedDevice = LoadSimulatedDevice(_simulatedDeviceResourceName);
				SimulatedDevice.Initialize(DeviceInfo, Branding, this);
			}
			var version = GetDescriptionVersions().LastOrDefault();
			var applicationVersion = System.Version.TryParse(version, out var parsed)
				? (byte)((parsed.Major << 4) | (parsed.Minor & 0x0F))
				: (byte)0x10;
			RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, applicationVersion);
		}

		#endregion
	}
}
