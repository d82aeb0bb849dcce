/*
 * Drives the first-run screen, where the user accepts the licence terms, may ask for a desktop
 * shortcut, and moves on. The accept checkbox feeds AreTermsAccepted, which alone enables the Next
 * button. The shortcut checkbox feeds CreateIcon, which also shows or hides the name box bound to
 * IconName. When the presenter enters this state, InputAction reads the "Show licence" setting and
 * jumps straight to the terms-of-use panel if it is false. Next creates the shortcut if asked,
 * writes that setting as false, clears the main window's ShowLicence flag and shows the
 * terms-of-use panel.
 */
using System;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;
using lanleLor.GUI;

namespace lanleLor.Application.ViewModels
{
    /// <summary>
    /// The "FirstRun" View Model of the lanleLor
    /// </summary>
    public class FirstRunViewModel : ViewModelBase, IViewModelState
    {
        /// <summary>
        /// Same string as LicenseViewModel.ShowLicenseSettingsKey; both screens read and write this
        /// one stored value, so the two strings must stay equal.
        /// </summary>
        private const string ShowLicenseSettingsKey = "Show licence";
        private readonly IUIPresenter _presenter;
        private readonly ISettingsManager _settingsManager;
        private readonly DesktopIconCreator _desktopIconCreator;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private bool _areTermsAccepted;
        private bool _createIcon;
        private Visibility _iconNameVisibility;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiPresenter">The user-interface presenter</param>
        /// <param name="desktopIconCreator">Desktop icon creator</param>
        /// <param name="branding">The branding info</param>
        /// <param name="presenterInfo">The presenter info</param>
        /// <param name="cultureInformationProvider">The culture info provider</param>
        /// <param name="settingsManager">The settings manager</param>
        /// <param name="mainWindowViewModel">The main window view model.</param>
        public FirstRunViewModel(IUIPresenter uiPresenter, DesktopIconCreator desktopIconCreator, IBranding branding, PresenterInfo.IPresenterInfo presenterInfo, ICultureInformationProvider cultureInformationProvider, ISettingsManager settingsManager, MainWindowViewModel mainWindowViewModel)
        {
            _desktopIconCreator = desktopIconCreator;
            _presenter = uiPresenter;
            _settingsManager = settingsManager;
            NextCommand = new DelegateBasedCommand(Next);
            // Assigning through the property, not the field, runs the setter and sets
            // IconNameVisibility to Hidden. Without it the name box would start as Visible, the
            // default value of the Visibility enum.
            CreateIcon = false;
            _mainWindowViewModel = mainWindowViewModel;

            // Default shortcut name; the user may overwrite it through the bound IconName before
            // pressing Next, which reads the current value.
            IconName = branding.ToolName;
            LicenseText = presenterInfo.GetTextLicense(branding, cultureInformationProvider);
        }
        /// <summary>
        /// Return the command to go to next screen
        /// </summary>
        public ICommand NextCommand { get; }

        /// <summary>
        /// Return the visibility of the Icon name text
        /// </summary>
        public Visibility IconNameVisibility
        {
            get => _iconNameVisibility;

            private set
            {
                _iconNameVisibility = value;
                OnPropertyChanged(nameof(IconNameVisibility));
            }
        }

        /// <summary>
        /// Returns whether the next button is enable
        /// </summary>
        public bool IsNextEnabled
        {
            // Derived only from AreTermsAccepted, so it changes only when that setter raises its
            // notification.
            get { return AreTermsAccepted; }
        }

        /// <summary>
        /// Gets or sets whether the terms are accepted.
        /// This will control the actual state of the next button
        /// </summary>
        public bool AreTermsAccepted
        {
            get
            {
                return _areTermsAccepted;
            }
            set
            {
                _areTermsAccepted = value;
                OnPropertyChanged(nameof(AreTermsAccepted));
                // Raised as well because IsNextEnabled has no setter of its own; without this the
                // Next button would not refresh when the box is ticked.
                OnPropertyChanged(nameof(IsNextEnabled));
            }
        }

        /// <summary>
        /// Move to the next screen
        /// </summary>
        private void Next()
        {
            try
            {
                // Shortcut creation and the settings write share one try block, so a failing
                // shortcut also skips the settings write, and the error is only logged.
                if (CreateIcon)
                {
                    // A null or empty name falls back to the creator's parameterless overload.
                    if (string.IsNullOrEmpty(IconName))
                    {
                        _desktopIconCreator.CreateDesktopIcon();
                    }
                    else
                    {
                        _desktopIconCreator.CreateDesktopIcon(IconName);
                    }
                }
                
                _settingsManager.SetValue(ShowLicenseSettingsKey, false, false);
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogError(ex, "Error when running for the first time.");
            }
            // These two steps sit outside the try block, so navigation to the terms-of-use panel
            // happens even when shortcut creation or the settings write threw.
            _mainWindowViewModel.ShowLicence = false;
            _presenter.Show(PanelStates.TermsOfUse);
        }

        /// <summary>
        /// Gets the license text
        /// </summary>
        public string LicenseText { get; }

        /// <summary>
        /// Gets or sets wether is necessary to create icon
        /// </summary>
        public bool CreateIcon
        {
            get { return _createIcon; }
            set
            {
                _createIcon = value;
                OnPropertyChanged(nameof(CreateIcon));
                // Hidden, not Collapsed, keeps the name box's layout space, so the page does not
                // shift when the checkbox toggles.
                IconNameVisibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Gets or quasator the desired icon name
        /// </summary>
        public string IconName { get; set; }


        /// <inheritdoc />
        public void InputAction(PanelStates panelStates)
        {
            try
            {
                // A missing value reads as false, which forwards the user to the terms-of-use
                // panel at once. A read error is logged and leaves the user on this screen.
                var showLicense = _settingsManager.GetValue(ShowLicenseSettingsKey, false);

                if (!showLicense)
                {
                    _presenter.Show(PanelStates.TermsOfUse);
                }
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogError(ex, "Error when reading Show licence from settings.");
            }
            
        }

        /// <inheritdoc />
        public void OutputAction()
        {
        }

        /// <inheritdoc />
        public bool BackAction(object args)
        {
            // Always returns true; nothing is checked before leaving.
            return true;
        }
    }
}
