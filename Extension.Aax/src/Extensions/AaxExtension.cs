/*
 * Base for the extension of each device type TDev. It supplies the container module that registers
 * TDev and its view model, and later resolves both from LifetimeScope. Load builds the view model
 * and its channel list, and the after-connect step asks the device for its initial read
 * operations. LifetimeScope must therefore come from a scope built with this module before either
 * runs, and unloading disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.IoC;
using lanleLor.Aax.Localization;
using lanleLor.Aax.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using lanleLor.Communication.Operations;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Aax.Extensions
{
    /// <summary>
    /// Base extension that contains actions generic for all extension for AA/X devices.
    /// </summary>
    public abstract class AaxExtension<TDev> : ExtensionBase where TDev : IAaxDevice
    {
        /// <summary>
        /// A static constructor runs once per closed generic type, so the shared view resources are
        /// added once for each TDev.
        /// </summary>
        static AaxExtension()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Aax;component/View/GeneralView.xaml");
        }

        protected AaxExtension(IBranding branding, ushort deviceType, string deviceName, System.Version minimumApplicationVersion, string applicationName) : base(branding, minimumApplicationVersion)
        {
            DeviceInfo.DeviceType = deviceType;
            DeviceInfo.DeviceName = deviceName;
            DeviceBrandingData.DeviceName = deviceName; 
            // A key with no entry leaves the application name null through the null-conditional
            // call. Any exception from the lookup is logged, so the extension is still
            // constructed.
            try
            {
                DeviceBrandingData.ApplicationName = LocalizableStrings.Messages[applicationName]?.ToString();
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogError(ex, "Error when initializing application name");
            }
        }

        /// <summary>
        /// Gets autofac IoC container for this extension module.
        /// </summary>
        /// <returns>Container for this extension.</returns>
        public override Module GetModule()
        {
            return new AaxModule<TDev>(DeviceInfo);
        }

        /// <summary>
        /// <para>Attempts to cleanly unload custom logic this extension exposes prior to the extension actually being unloaded from its hosting <see cref="AppDomain" />.</para>
        /// </summary>
        /// <param name="eventAggregator">Provides both a convenient and consistent way to handle application events and message passing within an application.</param>
        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            LifetimeScope?.Dispose();
        }

        /// <summary>
        /// Gets operation requests to be executed initially
        /// </summary>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // The device is resolved and asked for its operations right away, and each operation
            // is wrapped in an OperationRequest only as the result is enumerated.
            return LifetimeScope.Resolve<TDev>().CreateOperationsToReadInitially().Select(op => new OperationRequest(op));
        }

        /// <summary>
        /// This will be executed by the device base on load.
        /// </summary>
        public override void Load()
        {
            var extensionViewModel = LifetimeScope.Resolve<AaxExtensionViewModel<TDev>>();
            base.ViewModel = extensionViewModel;
            // The view model is assigned to ViewModel before the channel list is initialized from
            // it.
            InitializeChannelsList(extensionViewModel);
        }
    }
}
