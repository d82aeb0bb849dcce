/*
 * Generic base class for HVAC device extensions whose view model type is T. GetModule supplies the
 * Autofac registration for T. Load then resolves T, initializes it with the device descriptor,
 * publishes it as the extension's view model and fills the channel list from it.
 * CreateSimulatedDevice builds a simulated device with default property values for a given name,
 * channel count and device type.
 */
using System.Collections.Generic;
using Autofac;
using Extension.Hvac.Model;
using Extension.Hvac.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Extension.Hvac.IoC;
using lanleLor.Base.ViewModels;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;

namespace Extension.Hvac.Extensions
{
    public abstract class XcsExtensionBase<T> : ExtensionBase where T : XcsViewModelBase
    {
        protected DeviceDescriptor DeviceDescriptor { get; }

        /// <summary>
        /// Runs once per closed type XcsExtensionBase&lt;T&gt;, so each distinct T adds the
        /// resource dictionary again.
        /// </summary>
        static XcsExtensionBase()
        {
            ResourceTools.AddResourceDictionary(
                "pack://application:,,,/Extension.HVAC;component/Views/ExtensionView.xaml");
        }

        protected XcsExtensionBase(IBranding branding, DeviceDescriptor deviceDescriptor)
            : base(branding)
        {
            DeviceDescriptor = deviceDescriptor;
        }

        public override Autofac.Module GetModule() => new XcsModule<T>();

        public override void Load()
        {
            // Resolving needs T to be registered, which XcsModule does. Initialize runs before the
            // view model is published or used for the channel list.
            var viewModel = LifetimeScope.Resolve<T>();
            viewModel.Initialize(DeviceDescriptor);
            ViewModel = viewModel;
            InitializeChannelsList((ExtensionViewModelBase)viewModel);
        }

        protected void CreateSimulatedDevice(string deviceName, byte numberOfChannels, ushort deviceType)
        {
            // The device name fills both address properties, and the device type number becomes
            // TypeDesignation. Read responses are eight space-separated zero bytes and are given
            // only for the general parameters and for channel 0, instance 0. The all-channel and
            // per-channel lists stay empty.
            SimulatedDevice = new SimulatedDevice(Branding, numberOfChannels, deviceType)
            {
                AddressDRAVEVIO = deviceName,
                AddressJaeger = deviceName,
                CommonDefaultValues = new List<PropertyValue>
                {
                    new PropertyValue() {Name = "Application", Value = "0" },
                    new PropertyValue() {Name = "Manufacturer", Value = "0" },
                    new PropertyValue() {Name = "ApplicationVersion", Value = "0 2 160 88 16" },
                    new PropertyValue() {Name = "TypeDesignation", Value = deviceType.ToString() },
                    new PropertyValue() {Name = "Manufacturer", Value = "0" },
                    new PropertyValue() {Name = "ApplicationName", Value  = "" },
                    new PropertyValue() {Name = "ProgrammingMode", Value  = "0" },

                    {new PropertyValue{ Name = "Read.GeneralParameters", Value = "0 0 0 0 0 0 0 0"} },

                    {new PropertyValue{ Name = "Read.Ch0.InstanceId0.ReadFanSpeed", Value = "0 0 0 0 0 0 0 0" }},
                    {new PropertyValue{ Name = "Read.Ch0.InstanceId0.ReadFanStage", Value = "0 0 0 0 0 0 0 0" } },
                    {new PropertyValue{ Name = "Read.Ch0.InstanceId0.ReadFanStatus", Value = "0 0 0 0 0 0 0 0" }},
                    {new PropertyValue{ Name = "Read.Ch0.InstanceId0.RelayState", Value = "0 0 0 0 0 0 0 0" } },
                },
                AllChannelsDefaultValues = new List<PropertyValue>
                {
                },
                SpecificChannelDefaultValues = new List<ChannelDefaultValues>
                {
                },

            };

            // Initialize runs only after all default lists are set on the new device.
            SimulatedDevice.Initialize(DeviceInfo, Branding);
        }
    }
}
