/*
 * Base of the DGS/x 64.1.1 gateway extensions (newer generation, as the DG/S ones): device type,
 * simulated gateway generated in code (with the names of its groups and ballasts), the module of the scope
 * and the extension view model. The application name comes from the key 0x<device type>_ApplicationName<branding>
 * with the version in place of its placeholder.
 */
using System;
using Autofac;
using Extension.DALI.Communication;
using Extension.DALI.Extension;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.Utils;
using Extension.DALI.ViewModels;
using Extension.Dgsx.Interfaces;
using Extension.Dgsx.IoC;
using Extension.Dgsx.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.GUI.Utils;
using Microsoft.Practices.Prism.Events;
using Module = Autofac.Module;

namespace Extension.Dgsx.Extensions
{
    /// <summary>
    /// TDev is registered by the module that GetModule returns. The constructor fills in the device
    /// info, and Initialize builds the application name from it. InitializeSimulationMode fills a
    /// simulated device with names, and Load resolves the extension view model from the scope.
    /// </summary>
    public abstract class DgsxExtensionBase<TDev> : DaliExtensionBase<TDev> where TDev : IDgsxDevice
    {
        /// <summary>
        /// The number of DALI outputs, used only by the simulation: it sizes the simulated device
        /// and bounds the name loops.
        /// </summary>
        private readonly byte _numberOfOutputs;

        /// <summary>
        /// A static constructor of a generic class runs once per closed type, so each DGS/x
        /// extension type adds both dictionaries once.
        /// </summary>
        static DgsxExtensionBase()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Dgsx;component/Views/Views.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.LightDevices;component/Views/All/DgsxOverview.xaml");
        }

        protected DgsxExtensionBase(IBranding branding, ushort deviceType, byte numberOfOutputs, Version minimumApplicationVersion)
            : base(branding, minimumApplicationVersion)
        {
            _numberOfOutputs = numberOfOutputs;
            DeviceInfo.DeviceType = deviceType;
            DeviceInfo.Properties = new DeviceInfoProperty[] { };
            // GetProductLine is virtual and called from this constructor, so a derived override
            // runs before the derived constructor body and must not rely on derived fields.
            DeviceBrandingData.DeviceName = GetProductLine(branding.CurrentBranding);
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            ReadRefreshablePropertiesOnStart = false;
        }

        public override void Initialize(lanleLorContext lanleLorContext)
        {
            base.Initialize(lanleLorContext);

            // X4 pads the type to four upper-case hex digits. For example, 0xA09A under Com looks
            // up "0xA09A_ApplicationNameCom" and, if that is null, falls back to
            // "0xA09A_ApplicationName". One of the two keys must exist, because string.Format
            // throws on a null format.
            var name = (string)LocalizableStrings.Messages[$"0x{DeviceInfo.DeviceType:X4}_ApplicationName{Branding.CurrentBranding}"]
                       ?? (string)LocalizableStrings.Messages[$"0x{DeviceInfo.DeviceType:X4}_ApplicationName"];
            DeviceBrandingData.ApplicationName = string.Format(name, GetApplicationVersion());
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new SimulatedDevice(Branding, _numberOfOutputs, DeviceInfo.DeviceType, this);
            SimulatedDeviceGenerator.GenerateSimulatedProperties(_numberOfOutputs, SimulatedDevice);
            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 0x20);

            // The names of the ballasts ("Lamp n") and groups ("Room n"), in the 10 bytes the name read takes:
            // [request, output, item (a group with bit 7 set), name of at most 7 characters].
            for (byte output = 0; output < _numberOfOutputs; output++)
            {
                // There are 64 ballast names per output but group names only for items 0–15. Two
                // outputs therefore register 2 × (64 + 16) = 160 names.
                for (byte item = 0; item < 64; item++)
                {
                    // Names are 1-based: item 0 becomes "Lamp 1" and item 63 becomes "Lamp 64".
                    RegisterSimulatedName(output, item, GroupOrDevice.Device, $"Lamp {item + 1}");
                    if (item < 16)
                        RegisterSimulatedName(output, item, GroupOrDevice.Group, $"Room {item + 1}");
                }
            }
        }

        /// <summary>
        /// Builds the simulated answer to a name read and registers it under the property name that
        /// CreatePropertyName derives from output, item and kind.
        /// </summary>
        private void RegisterSimulatedName(byte output, byte item, GroupOrDevice groupOrDevice, string name)
        {
            // The 7 bytes after the header hold the name. "Lamp 64" and "Room 16" fill them
            // exactly, shorter names leave trailing zeros, and a longer name would make CopyTo
            // throw.
            var answer = new byte[10];
            // Ballast and group answers both echo ReadNameOfGroup as their first byte.
            answer[0] = (byte)Command.ReadNameOfGroup;
            answer[1] = output;
            answer[2] = DaliRequestCreator.ToItemByte(item, groupOrDevice);
            System.Text.Encoding.ASCII.GetBytes(name).CopyTo(answer, 3);
            SimulatedDevice.RegisterSimulatedProperty(Command.ReadNameOfGroup.CreatePropertyName(output, item, groupOrDevice), answer);
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            // Under Com the range and the one-output product line share the same order number.
            return brandingMode == BrandingMode.Com ? "01542" : "DGS/x";
        }

        public override Uri GetHelpUri()
        {
            // Returns null when HelpUtils is not set. The help file is looked up in the assembly
            // of DaliChannelViewModelBase, not in this extension's assembly.
            return HelpUtils?.GetHelpSource("Extension.DALI.Help.DgsxHelp_General_{0}.mht", typeof(DaliChannelViewModelBase).Assembly);
        }

        public override Module GetModule()
        {
            // A new module per call, closed over TDev, so the scope registers the concrete device
            // type of this extension.
            return new DgsxModule<TDev>();
        }

        public override void Load()
        {
            // Requires the registrations from GetModule in LifetimeScope. Because they are per
            // lifetime scope, this is the same view model instance that anything else in the scope
            // receives.
            var viewModel = LifetimeScope.Resolve<DgsX6411ExtensionViewModel<TDev>>();
            ViewModel = viewModel;
            InitializeChannelsList(viewModel);
        }

        /// <summary>
        /// Nothing extension-specific to release.
        /// </summary>
        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }
    }
}
