/*
 * Generic base for energy-device extensions that ties a device type TDev to a view-model type TVm.
 * It adds shared resource dictionaries, supplies an Autofac module for both types and resolves
 * them from the lifetime scope. The device gives the operations read right after connecting, and
 * the view model becomes the loaded view. In simulation mode it builds a simulated device instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using Knx.Bus.Common;
using lanleLor.Quasator.IoC;
using lanleLor.Quasator.Localization;
using lanleLor.Base.Localization;
using lanleLor.Quasator.ViewModels;
using Microsoft.Practices.Prism.Events;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Model;


namespace lanleLor.Quasator.Extensions
{
    public abstract class EnergyDeviceExtension<TDev,TVm> : ExtensionBase
        where TDev :EnergyDeviceBase where TVm : EnergyDeviceViewModel
    {
        protected EnergyDeviceViewModel<TDev> EnergyDeviceViewModel;

        /// <summary>
        /// A static constructor of a generic class runs once for each distinct pair of type
        /// arguments, so these dictionaries are added once per closed type.
        /// </summary>
        static EnergyDeviceExtension()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Quasator;component/QuasatorResourceDictionary.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Quasator;component/QuasatorMetricsResourceDictionary.xaml");
        }

        protected EnergyDeviceExtension(IBranding branding, ushort deviceType, System.Version minimumApplication) : base(branding, minimumApplication)
        {
            DeviceInfo.DeviceType = deviceType;
        }

        public override void InitializeSimulationMode()
        {            
            SimulatedDevice = SimulatedDevicesGenerator.CreateSimulatedDevice(Branding, DeviceInfo.DeviceType, GetProductLine(Branding.CurrentBranding), this);
            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, (byte)ApplicationIdentifier.QuasatorApp);
        }

        /// <summary>
        /// TDev is resolved and its operations are created at call time, but the Select is lazy, so
        /// each operation is wrapped only when the caller enumerates the result.
        /// </summary>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            return LifetimeScope.Resolve<TDev>()
                .CreateOperationsToReadInitially()
                .Select(op=>new OperationRequest(op));
        }

        public override void Load()
        {
            // Channels are initialized before the assignment, so the view model is complete when
            // it is exposed.
            var slaveViewModel = LifetimeScope.Resolve<TVm>();
            InitializeChannelsList(slaveViewModel);
            EnergyDeviceViewModel = slaveViewModel as EnergyDeviceViewModel<TDev>;
            ViewModel = slaveViewModel;
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            EnergyDeviceViewModel?.Unload();
        }

        public override Module GetModule()
        {
            return new EnergyDeviceModule<TDev, TVm>();
        }
    }
}
