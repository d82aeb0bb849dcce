/*
 * Backs the settings page: edits held in an ISettingsCollection are applied, discarded on Back, or
 * reset to defaults, and some changes restart the application. Any SettingChangedEvent from the
 * collection enables the Apply button, and every assignment of that flag is published as
 * ApplySettingsButtonEnabledEvent. Applying, whether from the Apply command or from an
 * ApplySettingsEvent published elsewhere, runs InternalApply and disables the button again.
 * Hardware acceleration and the master-reset switch bypass the collection and are written straight
 * to the settings manager as soon as they change. Entering the page reloads the collection and
 * shows its help page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;
using lanleLor.GUI;

namespace lanleLor.Application.ViewModels
{
    /// <summary>
    /// Represents settings view model
    /// </summary>
    public class SettingsViewModel : ViewModelBase, IViewModelState
    {
        private readonly IUIPresenter _presenter;
        private readonly IConnectionController _connectionController;
        private readonly ISettingsManager _settingsManager;
        private readonly ISettingsCollection _settingsCollection;
        private readonly LocalizableStrings _localizableStrings;
        private readonly DesktopIconCreator _desktopIconCreator;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IHelpDisplayer _helpDisplayer;
        /// <summary>
        /// Backing field for the Apply button state; see ApplySettingsButtonEnabled.
        /// </summary>
        private bool _applySettingsButtonEnabled;
        private bool _useHardwareAcceleration;
        private bool _enableMasterReset;
        private bool _restartRequested;
        private string _iconName;


        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        /// <param name="connectionController">Connection controller</param>
        /// <param name="presenter">IUIPresenter instance, that is used to control UI states (pages, tabs)</param>
        /// <param name="settingsCollection">Settings Collection</param>
        /// <param name="desktopIconCreator">Desktop icon creator</param>
        /// <param name="eventAggregator">The PRISM event aggregator to subscribe/publish events</param>
        /// <param name="settingsManager">The settings manager.</param>
        /// <param name="messageBoxService">The message box service.</param>
        /// <param name="helpDisplayer">The help displayer</param>
        /// <param name="branding">The branding info.</param>
        public SettingsViewModel(IConnectionController connectionController,IUIPresenter presenter, ISettingsCollection settingsCollection, DesktopIconCreator desktopIconCreator, IEventAggregator eventAggregator, ISettingsManager settingsManager, IMessageBoxService messageBoxService, IHelpDisplayer helpDisplayer, IBranding branding)
        {
            _desktopIconCreator = desktopIconCreator;
            _localizableStrings = LocalizableStrings.Instance;
            _settingsCollection = settingsCollection;
            _presenter = presenter;
            _eventAggregator = eventAggregator;
            _messageBoxService = messageBoxService;
            _helpDisplayer = helpDisplayer;
            _settingsManager = settingsManager;
            _connectionController = connectionController;
            InitializeCommands();
            _iconName = branding.ToolName;
            // The event payload is ignored; each publish runs the same InternalApply as the Apply
            // button.
            _eventAggregator.GetEvent<Base.Events.ApplySettingsEvent>().Subscribe(b =>
            {
                InternalApply();
            });
            _settingsCollection.SettingChangedEvent += SettingsCollectionSettingChangedEvent;
            // Runs after the commands and subscriptions exist. Reading the stored value may change
            // the render mode and write the setting back; see SetHardwareAcceleration.
            SetHardwareAcceleration();
            InitializeEnableReset();
            // Master reset is offered only in the Complete and Community branding modes and is
            // collapsed in any other mode. MasterResetVisibility is assigned only here, so it
            // needs no change notification.
            if (branding.CurrentBranding == BrandingMode.Complete || branding.CurrentBranding == BrandingMode.Community)
            {
                MasterResetVisibility = Visibility.Visible;
            }
            else
            {
                MasterResetVisibility = Visibility.Collapsed;
            }
        }

        private void InitializeCommands()
        {
            Back = new DelegateBasedCommand(InternalBack);
            Apply = new DelegateBasedCommand(InternalApply);
            CreateDesktopIcon = new DelegateBasedCommand(InternalCreateDesktopIcon);
            RestoreDefaultSettings = new DelegateBasedCommand(InternalRestoreDefaultSettings);
            ChangeCommunicationMedium = new DelegateBasedCommand(ChangeCommunicationMediumHandler);
            ShowMasterResetExtendedInformation = new DelegateBasedCommand(() =>
            {
                // Literal backslash-n pairs in the localized text become real line breaks. For
                // example, "A\nB" stored as four characters shows as two lines.
                var msg = LocalizableStrings.Instance.GetString("MasterResetExtendedInfo").ToString().Replace("\\n", Environment.NewLine);

                _messageBoxService.ShowInformation(msg);
            });
        }

        private void InternalRestoreDefaultSettings()
        {
            // Any answer but Yes, including closing the box, leaves all settings untouched.
            var res = _messageBoxService.Show(_localizableStrings.RestoreDefaultSettings, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (res != MessageBoxResult.Yes)
            {
                return;
            }

            // Defaults are restored, loaded into the collection, then pushed through
            // InternalApply. InternalApply shows its own messages and may warn about the telegram
            // rate before the restart here is announced and performed.
            _settingsCollection.RestoreDefaultSettings();
            _settingsCollection.UpdateSettings();
            InternalApply();

            if (_restartRequested)
            {
                return;
            }

            _messageBoxService.ShowInformation(_localizableStrings.SettingsApplyAndRestartMessage);
            RestartApplication();
        }

        /// <summary>
        /// Changes the communication medium handler.
        /// </summary>
        protected void ChangeCommunicationMediumHandler()
        {
            try
            {
                // Any exception is reported as the localized "FalconIsNotInstalled" error and is
                // not rethrown.
                _connectionController.ChangeCommunicationMedium();
            }
            catch (Exception)
            {
                _messageBoxService.ShowError(_localizableStrings["FalconIsNotInstalled"], _localizableStrings["Error"]);
            }
        }

        /// <summary>
        /// Gets or sets desktop icon name
        /// </summary>
        public string IconName
        {
            get { return _iconName; }
            set
            {
                // An equal value skips the notification.
                if (_iconName == value)
                {
                    return;
                }

                _iconName = value;
                OnPropertyChanged(nameof(IconName));
            }
        }

        /// <summary>
        /// Gets or sets whether the hardware acceleration is used. 
        /// </summary>
        public bool UseHardwareAcceleration
        {
            get { return _useHardwareAcceleration; }
            set
            {
                // Equal values return early, so the side effects in
                // OnUseHardwareAccelerationChanged run only on a real change.
                if (_useHardwareAcceleration == value)
                {
                    return;
                }

                _useHardwareAcceleration = value;
                OnPropertyChanged(nameof(UseHardwareAcceleration));
                OnUseHardwareAccelerationChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether the master reset command is enabled.
        /// </summary>
        public bool EnableMasterReset
        {
            get { return _enableMasterReset; }
            set
            {
                // There is no equality check: every assignment, including the one at start-up,
                // writes the value to the settings manager at once, without Apply.
                _enableMasterReset = value;
                _settingsManager.SetValue(nameof(EnableMasterReset), value, false);
                OnPropertyChanged(nameof(EnableMasterReset));
            }
        }

        /// <summary>
        /// Gets the whether the master reset is visible.
        /// </summary>
        public Visibility MasterResetVisibility { get; private set; }

        /// <summary>
        /// Gets the command that restore the default setting
        /// </summary>
        public ICommand RestoreDefaultSettings { get; private set; }
        /// <summary>
        /// Gets the command that providesr the back action.
        /// </summary>
        public ICommand Back { get; private set; }

        /// <summary>
        /// Gets the command that apply the settings.
        /// </summary>
        public ICommand Apply { get; private set; }

        /// <summary>
        /// Gets the command to create desktop icon.
        /// </summary>
        public ICommand CreateDesktopIcon { get; private set; }

        /// <summary>
        /// Command to change the communication medium, KNX IP or KNX INS
        /// </summary>
        public ICommand ChangeCommunicationMedium { get; private set; }

        /// <summary>
        /// Gets the show master reset extended information command.
        /// </summary>
        public ICommand ShowMasterResetExtendedInformation { get; private set; }

        /// <summary>
        /// Gets or sets whether the apply settings button is pressed.
        /// </summary>
        public bool ApplySettingsButtonEnabled
        {
            get
            {
                return _applySettingsButtonEnabled;
            }
            set
            {
                _applySettingsButtonEnabled = value;
                OnPropertyChanged(nameof(ApplySettingsButtonEnabled));
                // Published on every assignment, even when the value is unchanged, so listeners
                // outside this page can mirror the button state.
                _eventAggregator.GetEvent<Base.Events.ApplySettingsButtonEnabledEvent>().Publish(value);
            }
        }
        private void InternalBack()
        {
            // The warning appears only when there are pending edits. With no edits Back leaves at
            // once, and answering No keeps the user on the page with the edits intact.
            if (_settingsCollection.SettingsChanged)
            {
                //display warning only if user changed something
                var res = _messageBoxService.Show(_localizableStrings.SettingsBackMessage, string.Empty, 
                                            MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (res == MessageBoxResult.Yes)
                {
                    _presenter.Back();
                }
            }
            else
            {
                _presenter.Back();
            }
        }

        private void InternalApply()
        {
            var synchronize = false;
                
            // Without pending changes nothing is synchronized and only the button is disabled.
            // With changes, the collection must hold an item named "Telegrams per second", because
            // First throws when none matches.
            if (_settingsCollection.SettingsChanged)
            {
                //check restrictions for telegrams per second value
                if (_settingsCollection.SettingsItems.First(s => s.Name == "Telegrams per second").SettingChanged)
                {
                    // Precondition: the stored value must be a string holding an integer, for both
                    // the cast and int.Parse.
                    var telegramsPerSecond = int.Parse((string)_settingsCollection["Telegrams per second"]);

                    //when the number is bigger than 4, display user warning before applying change
                    if (telegramsPerSecond > 4)
                    {
                       // Example: 6 shows this warning and is applied only on OK, while 4 or less
                       // is applied at once. A change to other settings alone sets synchronize
                       // without this check.
                       var actionResult = _messageBoxService.Show(_localizableStrings.TelegramsPerSecondMessage, string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Warning);

                        //change telegrams per second value only when user confirms the action
                        if (actionResult == MessageBoxResult.OK)
                        {
                            synchronize = true;
                        }
                    }
                    else
                    {
                        synchronize = true;
                    }
                }
                else
                {
                    synchronize = true;
                }

                if (synchronize)
                {
                    // The collection is synchronized before the connection controller's
                    // RestoreSettings runs, and the restart check follows both.
                    _settingsCollection.SynchronizeSettings();
                    _connectionController.RestoreSettings();
                    if (_settingsCollection.AppNeedsRestart)
                    {
                        // This box is owned by the main window and blocks until OK, so the restart
                        // begins only after the message is closed.
                        Microsoft.Windows.Controls.MessageBox.Show(System.Windows.Application.Current.MainWindow, _localizableStrings.SettingsApplyAndRestartMessage, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                        RestartApplication();
                    }
                    else
                    {
                        Microsoft.Windows.Controls.MessageBox.Show(System.Windows.Application.Current.MainWindow, _localizableStrings.SettingsApplyMessage, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }

            // Reached on every path, including a cancelled telegram warning, so the button is
            // disabled even when nothing was applied.
            ApplySettingsButtonEnabled = false;
        }

        private void InternalCreateDesktopIcon()
        {
            CreateDesktoIcon();
        }

        private void RestartApplication()
        {
            // The handler is attached before Shutdown, so the file of the application's resource
            // assembly is started again from the Exit event, once the current application is
            // exiting.
            _restartRequested = true;
            System.Windows.Application.Current.Exit += (a, b) =>
            {
                System.Diagnostics.Process.Start(System.Windows.Application.ResourceAssembly.Location);
            };
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Settings array, populated from local *. settings file
        /// </summary>
        public ISettingsCollection SettingsCollection => _settingsCollection;

        /// <summary>
        /// Create a desktop icon to start this tool
        /// </summary>
        private void CreateDesktoIcon()
        {
            // A null or empty name uses the creator's parameterless overload, as the first-run
            // screen does.
            if (string.IsNullOrEmpty(IconName))
            {
                _desktopIconCreator.CreateDesktopIcon();
            }
            else
            {
                _desktopIconCreator.CreateDesktopIcon(IconName);
            }
        }
        private void SettingsCollectionSettingChangedEvent(object sender, Base.Settings.SettingChangedEventArgs e)
        {
            // Any change in the collection, whatever its value, enables Apply.
            ApplySettingsButtonEnabled = true;
        }

        private void OnUseHardwareAccelerationChanged()
        {
            // ProcessRenderMode applies to the whole process: Default allows hardware rendering,
            // and SoftwareOnly forces software rendering.
            RenderOptions.ProcessRenderMode = UseHardwareAcceleration ? RenderMode.Default : RenderMode.SoftwareOnly;
            // Stored as "True" or "False" under the invariant culture, which bool.TryParse reads
            // back in SetHardwareAcceleration.
            _settingsManager["Use hardware acceleration", false] = UseHardwareAcceleration.ToString(CultureInfo.InvariantCulture);
        }

        private void SetHardwareAcceleration()
        {
            // A missing or unparsable value yields false, which equals the field's default, so the
            // setter returns early and the render mode is left as it is. A stored "True" runs
            // OnUseHardwareAccelerationChanged and writes the same value back.
            bool.TryParse(_settingsManager["Use hardware acceleration", false], out var value);
            UseHardwareAcceleration = value;
        }

        private void InitializeEnableReset()
        {
            try
            {
                // A missing value and a read error both end as false, and the setter then writes
                // that value back to the settings manager.
                var value = _settingsManager.GetValue(nameof(EnableMasterReset), false);
                EnableMasterReset = value;
            }
            catch (Exception)
            {
                EnableMasterReset = false;
            }
        }

        /// <inheritdoc />
        public void InputAction(PanelStates panelStates)
        {
            // The button is disabled after UpdateSettings, so any change events raised while
            // loading do not leave Apply enabled on entry.
            _settingsCollection.UpdateSettings();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Application.Help.HelpSettings_{0}.html"));
            ApplySettingsButtonEnabled = false;
        }

        /// <inheritdoc />
        public void OutputAction()
        {
            // nothing to do here
        }

        /// <inheritdoc />
        public bool BackAction(object args)
        {
            return true;
        }
    }
}
