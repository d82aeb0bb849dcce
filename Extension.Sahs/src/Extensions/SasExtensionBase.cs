/*
 * Holds the extension logic shared by every device class T in the SA/S family; concrete subclasses
 * add only constants and a product line string. Load resolves the view model from LifetimeScope
 * and registers this object as the communication controller's situation handler. After connecting,
 * T is resolved from the same scope and asked for its startup requests. A communication failure
 * closes the connection and informs the user, and OnDisconnect and UnloadExtension tear down the
 * view model, the scope and the handler registration.
 */
namespace Extension.Elvotix.Extensions
{
    #region

    using Autofac;
    using lanleLor.Base;
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.Interfaces.Communication;
    using lanleLor.Base.ViewModels;
    using lanleLor.Extensibility;
    using lanleLor.GUI.Utils;
    using Devices;
    using IoC;
    using Localization;
    using Microsoft.Practices.Prism.Events;
    using System.Collections.Generic;
    using System.Windows;
    using System;
    using Simulation;
    using ViewModels;

    #endregion

    public abstract class SasExtensionBase<T> : ExtensionBase, ICommunicationSituationHandler where T : SasDevice
    {
        /// <summary>
        /// Set to "S" here; the SAH/S and Professional bases overwrite it with "H" or "P" after
        /// this constructor has run.
        /// </summary>
        public string DeviceRange { get; protected set; }

        private readonly ICommunicationController _communicationController;
        private readonly IConnectionController _connectionController;

        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// A static constructor of a generic class runs once per closed type, so this dictionary is
        /// added once for each T used.
        /// </summary>
        static SasExtensionBase()
        {
            ResourceTools.AddResourceDictionary(@"pack://application:,,,/Extension.Sahs;component/Views/Extension.xaml");
        }

        #region Constructors

        /// <summary>
        /// Derived constructors run after this one and may overwrite DeviceName and DeviceRange.
        /// </summary>
        protected SasExtensionBase(IBranding branding, ushort deviceType, byte numberOfOutputs, ICommunicationController communicationController, IConnectionController connectionController, IMessageBoxService messageBoxService) :
            base(branding, Version.Parse("1.2"))
        {
            DeviceInfo.NumberOfOutputChannels = numberOfOutputs;
            DeviceInfo.DeviceType = deviceType;
            DeviceInfo.DeviceName = "SA/S";
            DeviceRange = "S";
            _communicationController = communicationController;
            _connectionController = connectionController;
            _messageBoxService = messageBoxService;
        }

        #endregion
        /// <summary>
        /// Gives the product line without the Brand-mode suffix; GetProductLine builds on it.
        /// </summary>
        protected abstract string GetBaseProductLine();

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new SimulatedDevice(Branding, 0, DeviceInfo.DeviceType, this);

            SimulatedDeviceGenerator.GenerateSimulatedPropertiesForSas(DeviceInfo.NumberOfOutputChannels, SimulatedDevice);

            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 16);
        }

        /// <summary>
        /// Only ShouldContinueAfterFirstFailure sets this, and only while it closes the connection
        /// and shows the message. OnDisconnect therefore passes true only if it runs during those
        /// calls.
        /// </summary>
        private bool _failure = false;

        /// <summary>
        /// The handler is registered last, so it stays unset if resolving the view model or
        /// building the channel list throws. The error is logged and then rethrown.
        /// </summary>
        public override void Load()
        {
            try
            {
                var viewModel = LifetimeScope.Resolve<SasExtensionViewModel<T>>();
                ViewModel = viewModel;

                InitializeChannelsList(viewModel);

                _communicationController.CommunicationSituationHandler = this;
            }
            catch (Exception e)
            {
                global::lanleLor.Base.Logger.Logger.GetLogger().LogError($"Error during loading device: {e.Message}.");
                throw;
            }
        }

        /// <summary>
        /// The view model is notified while ViewModel still refers to it. Only then does the base
        /// teardown run, ViewModel get cleared and LifetimeScope get disposed.
        /// </summary>
        public override void OnDisconnect()
        {
            SasExtensionViewModel<T> viewModel = ViewModel as SasExtensionViewModel<T>;
            viewModel?.OnDisconnect(_failure);
            
            base.OnDisconnect();

            ViewModel = null;
            LifetimeScope.Dispose();
        }

        /// <summary>
        /// Initialize must run on the resolved device before it is asked for its requests.
        /// </summary>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var device = LifetimeScope.Resolve<T>();

            device.Initialize();

            return device.GetOperationRequestsToBeExecutedAfterConnecting();
        }

        /// <summary>
        /// Returns false for any command and attempt count, so no retry is ever requested.
        /// </summary>
        public bool ShouldAttemptAgainAfterFailure(ICommunicationCommand communicationCommand, int numberOfFailedAttempts)
        {
            return false;
        }

        /// <summary>
        /// Returns false for any command, after closing the connection and showing the message, so
        /// communication is never continued.
        /// </summary>
        public bool ShouldContinueAfterFirstFailure(ICommunicationCommand communicationCommand)
        {
            _failure = true;
            //If we ran into timeout, let's assume that device is no longer available
            _connectionController.CloseConnection();

            _messageBoxService.ShowInformation(LocalizableStrings.Messages["CommunicationProblemDetected"].ToString(),
                                               LocalizableStrings.Messages["Disconnecting"].ToString(), true);

            _failure = false;
            return false;
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            // The null-conditional dispose means an unload without a scope does not throw at this
            // step.
            LifetimeScope?.Dispose();
            _communicationController.CommunicationSituationHandler = null;
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "SA/S Standard";
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            if (brandingMode == BrandingMode.Brand)
                return GetBaseProductLine() + "1";
            return GetBaseProductLine();
        }

        /// <summary>
        /// Returns a new module closed over the same T as this extension.
        /// </summary>
        public override Module GetModule()
        {
            return new SasModule<T>();
        }
    }
}
