/*
 * Abstract base for energy meter device extensions, whose subclasses must assign
 * _energyDeviceViewModel before Load runs or any channel is selected. The static constructor loads
 * the device description and registers the resource dictionaries once for all instances, and each
 * instance builds its own DeviceInfo from that description. InitializeChannelsList offers three
 * pages, and picking one sets SelectedPage on the energy view model. Load subscribes to
 * SwitchToReadWriteEvent so configuration mode locks the view model, and UnloadExtension removes
 * that subscription and unloads the view model.
 */
using System;
using System.Reflection;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using lanleLor.Quasator.IoC;
using lanleLor.Quasator.ViewModels;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;
using System.Threading;

namespace lanleLor.Quasator
{
    public abstract class QuasatorEnergyDeviceExtension : ExtensionBase
    {
        /// <summary>
        /// Shared by every instance and filled only by the static constructor, so the embedded
        /// description is read once.
        /// </summary>
        protected static readonly DeviceInfo PreFetchedDeviceInfo;
        protected EnergyDeviceViewModelBase _energyDeviceViewModel;

        #region Constructors

        static QuasatorEnergyDeviceExtension()
        {
            PreFetchedDeviceInfo = DeviceInfoExtension.LoadDeviceInfo("lanleLor.Quasator.EnergyDevice.knxml", typeof(QuasatorEnergyDeviceExtension));
            ResourceTools.AddResourceDictionary("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/QuasatorResourceDictionary.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/QuasatorMetricsResourceDictionary.xaml");
        }

        protected QuasatorEnergyDeviceExtension(IBranding branding)
            : base(branding)
        {
            // Each instance gets its own DeviceInfo, built from the shared description.
            DeviceInfo = DeviceInfoBuilder.Build(PreFetchedDeviceInfo);

            ChannelsListViewModel = new ChannelsListViewModel
            {
                ChannelsHeader = LocalizableStrings.Instance["OutputsString"]
            };
        }

        #endregion

        #region Methods

        public override void InitializeChannelsList()
        {

            // The order of these labels defines indices 0, 1 and 2, which
            // EnergyDeviceViewModelBase.OnSelectedPageChange maps to the groups QuasatorGroup1, Values
            // and Status.
            var _channels = new List<string>() { Quasator.Localization.LocalizableStrings.Messages["Metering"].ToString(), Quasator.Localization.LocalizableStrings.Messages["Values"].ToString(), Quasator.Localization.LocalizableStrings.Messages["Status"].ToString() };
            ChannelsListViewModel.PropertyChanged += ChannelsListViewModelPropertyChanged;
            // Replaces the OutputsString header set in the constructor.
            ChannelsListViewModel.ChannelsHeader = LocalizableStrings.Instance.GetString("ChannelsHeader");
            ChannelsListViewModel.DeviceChannels = _channels;
            ChannelsListViewModel.NumberOfChannels = 3;
        }

        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            base.Initialize(lanleLorObjects);
        }

        public override void Load()
        {
            // The aggregator here comes from LifetimeScope, while UnloadExtension unsubscribes
            // through the aggregator it is given.
            LifetimeScope.Resolve<IEventAggregator>().GetEvent<SwitchToReadWriteEvent>().Subscribe(SetConfigurationMode);
            ViewModel = _energyDeviceViewModel;
        }

        void SetConfigurationMode(bool isConfiguratingMode)
        {
            // The flag is inverted, so true (configuring) disables editing and false enables it
            // again.
            _energyDeviceViewModel.IsEnabled = !isConfiguratingMode;
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(SetConfigurationMode);
            // The null-conditional lets an extension unload even if no view model was ever
            // assigned.
            _energyDeviceViewModel?.Unload();
        }

        public override Uri GetHelpUri()
        {
            // The culture name picks the embedded page, so "de-DE" gives
            // lanleLor.Quasator.Help.QUASATORHelp_de-DE.html. GetManifestResourceStream returns null when no
            // such resource exists, and that null is passed on as is.
            var resourceName = string.Format("lanleLor.Quasator.Help.QUASATORHelp_{0}.html", Thread.CurrentThread.CurrentUICulture.Name);
            return GetHelpUri(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
        }

        public override Autofac.Module GetModule()
        {
            return new QuasatorModule();
        }

        private void ChannelsListViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only SelectedChannel changes are forwarded. Its value is the channel index, which
            // becomes the page index.
            if (e.PropertyName == "SelectedChannel")
            {
                _energyDeviceViewModel.SelectedPage = ChannelsListViewModel.SelectedChannel;
            }
        }

        #endregion
    }
}
