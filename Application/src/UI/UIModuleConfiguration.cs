/*
 * Configures the Autofac container for the user interface: the presenter and its panels, update
 * services, file and message dialogs, the main window view model and the parts of the connection
 * setup. What gets registered depends on the branding, so some connection view models exist only
 * in certain product modes. Almost everything is SingleInstance, so each resolution hands out the
 * same object for the container's lifetime.
 */
using Autofac;
using lanleLor.Application.Presenter;
using lanleLor.Application.ViewModels;
using lanleLor.Application.ViewModels.Connection;
using lanleLor.Application.ViewModels.MainWindow;
using lanleLor.Application.ViewModels.PresenterInfo;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Settings;
using lanleLor.Base.ViewModels;
using lanleLor.GUI;
using lanleLor.GUI.Utils;
using lanleLor.Update;
using lanleLor.Update.Interfaces;
using lanleLor.Update.UpdateDownloaders;
using lanleLor.Utils;
using lanleLor.Utils.Files;

namespace lanleLor.Application.UI
{
    public class UIModuleConfiguration : Module
    {
        private readonly IBranding _branding;

        public UIModuleConfiguration(IBranding branding)
        {
            _branding = branding;
        }

        protected override void Load(ContainerBuilder builder)
        {
            // Initialize runs when the presenter is first activated. Resolving IUIPresenter or
            // ViewModelPresenter therefore immediately shows the start view and, through the lazy
            // panel list, creates every registered panel.
            builder.RegisterType<ViewModelPresenter>()
                   .As<IUIPresenter>()
                   .As<ViewModelPresenter>()
                   .SingleInstance()
                   .OnActivated(args => args.Instance.Initialize());

            builder.RegisterType<ViewModelContext>()
                   .SingleInstance();

            // CantBeSkipped marks panels that Home re-enters while unwinding history instead of
            // dropping them.
            builder.RegisterPanel<ConnectionTypeSetupViewModel>(PanelStates.ConnectionTypeSetup | PanelStates.Communication | PanelStates.CommunicationMedium | PanelStates.ConnectionSetup, PanelsOptions.CantBeSkipped);
            builder.RegisterPanel<SettingsViewModel>(PanelStates.OptionView | PanelStates.SettingsView | PanelStates.Settings);
            // One view model serves several states, because the presenter matches a registration
            // whose flags contain the requested state; the other names are those its callers show
            // it under.
            builder.RegisterPanel<UpdatesViewModel>(PanelStates.UpdateView | PanelStates.UpdateAvailableView | PanelStates.Updates);
            builder.RegisterPanel<WelcomeViewModel>(PanelStates.WelcomeView | PanelStates.MainMenu | PanelStates.MainPageWithEmptyChannels | PanelStates.UpdateModeSelection, PanelsOptions.CantBeSkipped);
            builder.RegisterPanel<LicenseViewModel>(PanelStates.LicenseView | PanelStates.TermsOfUse);
            builder.RegisterType<ViewModels.PresenterInfo.PresenterInfo>()
                   .As<IPresenterInfo>()
                   .SingleInstance();
            builder.RegisterPanel<OverviewViewModel>(PanelStates.OverviewView);
            builder.RegisterPanel<InformationViewModel>(PanelStates.Information | PanelStates.InformationView);
            builder.RegisterPanel<WarningViewModel>(PanelStates.Warning | PanelStates.WarningView);
            builder.RegisterPanel<ConnectionErrorViewModel>(PanelStates.ConnectionErrorView | PanelStates.MessageView);
            // This is the only IsStartView panel registered here, so Initialize opens the
            // first-run view; without any IsStartView panel, Initialize throws.
            builder.RegisterPanel<FirstRunViewModel>(PanelStates.FirstRunView, PanelsOptions.IsStartView);
            builder.RegisterPanel<ChangelogViewModel>(PanelStates.Changelog);
            // Shown as a dialog over the active panel rather than in place of it.
            builder.RegisterPanel<ConnectionsManagerViewModel>(PanelStates.ConnectionSelectionDialog, PanelsOptions.Dialog);

            builder.RegisterType<UpdateConfiguration>()
                   .As<IUpdateConfiguration>()
                   .SingleInstance();

            // Registered as itself and as IUpdateDownloader, both resolving to one shared
            // downloader.
            builder.RegisterType<HttpBasedUpdateDownloader>()
                   .As<HttpBasedUpdateDownloader>()
                   .As<IUpdateDownloader>()
                   .SingleInstance();

            builder.RegisterType<StandaloneUpdateRunner>()
                   .SingleInstance();

            builder.RegisterType<UpdateValidator>()
                   .As<UpdateValidator>()
                   .SingleInstance();

            builder.RegisterType<UpdateManager>()
                   .As<IUpdateManager>()
                   .SingleInstance();

            builder.RegisterType<LocalAssemblyProvider>()
                   .As<ILocalAssemblyProvider>()
                   .SingleInstance();

            builder.RegisterType<UpdateUtils>()
                   .SingleInstance();

            builder.RegisterType<ProcessRunner>()
                   .As<IProcessRunner>()
                   .SingleInstance();

            builder.RegisterType<FileUtils>()
                   .As<IFileSystem>()
                   .SingleInstance();

            // Initialize runs on activation, before any consumer gets the instance.
            // PreserveExistingDefaults keeps an ISettingsCollection registered earlier as the
            // default, so this one applies only when none was.
            builder.RegisterType<SettingsCollectionWrapper>()
                   .As<ISettingsCollection>()
                   .SingleInstance()
                   .OnActivating(a => a.Instance.Initialize())
                   .PreserveExistingDefaults();

            builder.RegisterType<MessageBoxService>()
                   .As<IMessageBoxService>()
                   .SingleInstance();

            builder.RegisterType<SaveFileDialogService>()
                   .As<ISaveFileDialogService>()
                   .SingleInstance();

            builder.RegisterType<LoadFileDialogService>()
                   .As<ILoadFileDialogService>()
                   .SingleInstance();

            // One instance serves all four service types, so the help, update button and menu
            // interfaces share the main window's state.
            builder.RegisterType<MainWindowViewModel>()
                   .As<MainWindowViewModel>()
                   .As<IHelpDisplayer>()
                   .As<IUpdateButtonController>()
                   .As<IMenuItemsManager>()
                   .SingleInstance();

            builder.RegisterType<SupportedDevicesViewModel>()
                   .SingleInstance();
            builder.RegisterType<ConnectionTypesDescriptionViewModel>()
                   .SingleInstance();

            // Outside offline mode, the supported devices view model is also exposed as a
            // connection type and as ISupportedDevicesViewModel.
            if (this._branding.CurrentBranding != BrandingMode.OfflineMode)
            {
                builder.RegisterType<SupportedDevicesViewModel>()
                       .AsSelf()
                       .As<IConnectionTypeViewModel>()
                       .As<ISupportedDevicesViewModel>()
                       .SingleInstance();
            }

            builder.RegisterType<AvailableConnectionsViewModel>()
                   .SingleInstance();

            // The Falcon and simulation connection view models are registered only for these four
            // brandings (the lanleLor tool is the DRAVEVIO brand, the IP tool the Zalriza one).
            // Each added IConnectionTypeViewModel becomes one more entry when that service is
            // resolved as a collection.
            if (_branding.CurrentBranding == BrandingMode.DRAVEVIO || _branding.CurrentBranding == BrandingMode.SBusTool ||
                _branding.CurrentBranding == BrandingMode.OfflineMode || _branding.CurrentBranding == BrandingMode.Zalriza)
            {
                builder.RegisterType<FalconConnectionSetupViewModel>()
                       .SingleInstance();

                builder.RegisterType<FalconTabHeaderViewModel>()
                       .SingleInstance();

                builder.RegisterType<FalconTopViewModel>()
                       .As<IConnectionTypeViewModel>()
                       .SingleInstance();

                builder.RegisterType<SimulationTopViewModel>()
                       .As<IConnectionTypeViewModel>()
                       .SingleInstance();

                builder.RegisterType<SimulationSetupViewModel>()
                       .SingleInstance();

                builder.RegisterType<ConnectionWrapperViewModel>()
                       .SingleInstance();

                // These connection views go into history and are kept by Home, but they leave the
                // current panel on screen.
                builder.RegisterPanel<SimulatedConnectionViewModel>(PanelStates.SimulatedConnectionView | PanelStates.PhysicalDevicesBrowser, PanelsOptions.CantBeSkipped | PanelsOptions.DoesntReplaceTheActivePanel);
                builder.RegisterPanel<FalconConnectionViewModel>(PanelStates.FalconConnectionView | PanelStates.FalconConnectionPanel, PanelsOptions.CantBeSkipped | PanelsOptions.DoesntReplaceTheActivePanel);
            }

            // The administration tab exists only in development builds of the lanleLor (DRAVEVIO) branding.
            if (_branding.CurrentBranding == BrandingMode.DRAVEVIO && lanleLor.Version.Version.IsDevelopmentVersion)
            {
                builder.RegisterType<AdministrationTabViewModel>()
                       .As<IConnectionTypeViewModel>()
                       .SingleInstance();
            }

            // AsSelf lets the same instance be resolved both as IAccessModeController and as
            // ReadWriteModeViewModel.
            builder.RegisterType<ReadWriteModeViewModel>()
                   .As<IAccessModeController>()
                   .SingleInstance()
                   .AsSelf();

            builder.RegisterType<ZoomViewModel>()
                   .SingleInstance();

            builder.RegisterType<CopyrightAndVersionViewModel>()
                   .SingleInstance();

            builder.RegisterType<DeviceDataViewModel>()
                   .SingleInstance();

            builder.RegisterType<RefreshViewModel>()
                   .SingleInstance();

            builder.RegisterType<ExportViewModel>()
                   .SingleInstance();

            builder.RegisterType<HelpViewModel>()
                   .SingleInstance();

            builder.RegisterType<DesktopIconCreator>()
                   .SingleInstance();

            base.Load(builder);
        }
    }
}
