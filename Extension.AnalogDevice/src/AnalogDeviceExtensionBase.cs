/*
 * Generic base for an analog-device extension that binds a device model, a view model built on
 * that model, and a descriptor type. Load resolves the view model from the Autofac lifetime scope,
 * publishes it as the extension's view model, and then builds the channel list from it. Unloading
 * disposes that scope, and Autofac disposes the components it tracked there. The descriptor field
 * is set only when the generator factory method runs.
 */
using System;
using Autofac;
using Microsoft.Practices.Prism.Events;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice
{
    public abstract class AnalogDeviceExtensionBase<TModel, TViewModel, TAnalogDeviceDescriptor> : ExtensionBase
                                                                                                  where TModel :
                                                                                                  IAnalogDevice
                                                                                                  where TViewModel :
                                                                                                  AnalogDeviceViewModelBase
                                                                                                  <TModel>
                                                                                                  where TAnalogDeviceDescriptor
                                                                                                  : IAnalogDeviceDescriptor,
                                                                                                  new()
    {
        protected byte ObjectId = 5;

        /// <summary>
        /// Holds the same instance that Load assigns to the base ViewModel, typed so derived
        /// extensions can reach device-specific members.
        /// </summary>
        protected AnalogDeviceViewModelBase<TModel> ExtensionViewModel;
        /// <summary>
        /// Null until CreaterAnalogDeviceInfoPropertiesGenerator runs, because only that method
        /// creates the descriptor.
        /// </summary>
        protected TAnalogDeviceDescriptor AnalogDeviceDescriptor;

        protected AnalogDeviceExtensionBase(IBranding branding) : base(branding)
        {
        }

        protected AnalogDeviceExtensionBase(IBranding branding, System.Version minimumApplicationVersion) : base(branding,
            minimumApplicationVersion)
        {
        }

        /// <summary>
        /// Each call creates a new descriptor, overwrites AnalogDeviceDescriptor with it, and
        /// returns a generator bound to that same instance.
        /// </summary>
        protected virtual AnalogDeviceInfoPropertiesGenerator<TAnalogDeviceDescriptor>
            CreaterAnalogDeviceInfoPropertiesGenerator()
        {
            AnalogDeviceDescriptor = new TAnalogDeviceDescriptor();
            return new AnalogDeviceInfoPropertiesGenerator<TAnalogDeviceDescriptor>(AnalogDeviceDescriptor);
        }

        public override void Load()
        {
            // Resolving through the lifetime scope ties the view model's life to the scope that
            // UnloadExtension disposes.
            ExtensionViewModel = LifetimeScope.Resolve<TViewModel>();
            ViewModel = ExtensionViewModel;
            // Runs after ViewModel is assigned, so channel setup sees the resolved view model.
            InitializeChannelsList(ExtensionViewModel);
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            // The null-conditional call means unloading before a scope exists does nothing instead
            // of throwing.
            LifetimeScope?.Dispose();
        }
    }
}
