/*
 * Serves as the generic base for extensions that pair an HVAC device type TDev with its view model
 * TVm. GetModule returns the XcsModule that registers both types, and they are later resolved from
 * LifetimeScope. Load resolves the view model, stores it in ViewModel and then builds the channel
 * list from it. Once a connection is made, GetOperationRequestsToBeExecutedAfterConnecting
 * resolves the device and wraps each read-configuration operation as a request.
 */
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using Extension.Hvac.Interfaces;
using Extension.Hvac.IoC;
using Extension.Hvac.ViewModels;

namespace Extension.Hvac.Extensions
{
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once ClassNeverInstantiated.Global
    public abstract class XcsExtensionBase<TDev, TVm> : ExtensionBase where TDev : IHvacDevice where TVm : XcsViewModelBase
    {
        /// <summary>
        /// A static constructor runs once per closed generic type, so each TDev/TVm combination
        /// adds the shared view dictionary again.
        /// </summary>
        static XcsExtensionBase()
        {
            ResourceTools.AddResourceDictionary(@"pack://application:,,,/Extension.Hvac;component/Views/ExtensionView.xaml");
        }

        /// <summary>
        /// Copies the device type and name into DeviceInfo and the name into DeviceBrandingData.
        /// The base constructor receives the branding and the minimum application version.
        /// </summary>
        protected XcsExtensionBase(IBranding branding, ushort deviceType, string deviceFamily, string deviceName, System.Version minimumApplicationVersion) : base(branding, minimumApplicationVersion)
        {
            DeviceInfo.DeviceType = deviceType;
            DeviceInfo.DeviceName = deviceName;
            DeviceBrandingData.DeviceName = deviceName;
        }

        public override Module GetModule()
        {
            return new XcsModule<TDev, TVm>();
        }

        public override void Load()
        {
            var viewModel = LifetimeScope.Resolve<TVm>();
            ViewModel = viewModel;
            InitializeChannelsList(viewModel);
        }


        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var device = LifetimeScope.Resolve<TDev>();
            // Select is lazy, so the OperationRequest wrappers are only created when the caller
            // enumerates the result.
            return device.CreateReadConfigurationOperations().Select(op => new OperationRequest(op));
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }
    }
}
