/*
 * Shows the licence text in two modes: as the accept step of a first run, and as read-only terms
 * of use reached from the terms-of-use panel. IsTermsOfUseMode is decided on entry from the
 * presenter's previous state, and in that mode Next is enabled without ticking acceptance. On
 * entry outside that mode, a "Show licence" setting of false forwards straight to the terms-of-use
 * panel. Accepting writes the setting as false, clears the main window's ShowLicence flag and
 * opens the main page with empty channels. Cancel shuts the application down and Back returns
 * through the presenter.
 */
using System.Windows;
using System.Windows.Input;
using lanleLor.Application.Presenter;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;

namespace lanleLor.Application.ViewModels
{
    /// <summary>
    /// Represents the EULA view.
    /// </summary>
    public class LicenseViewModel : ViewModelBase, IViewModelState
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly ISettingsManager _settingsManager;
        private readonly ViewModelPresenter _presenter;
        private bool _isTermsOfUseMode;
        private bool _areTermsAccepted;

        #region Settings keys

        /// <summary>
        /// The setting key to indicate if the license EULA screen will be shown on application startup.
        /// </summary>
        public const string ShowLicenseSettingsKey = "Show licence";

        #endregion

        /// <summary>
        /// Gets or sets whether the license screen mode is terms of use
        /// </summary>
        public bool IsTermsOfUseMode
        {
            get { return _isTermsOfUseMode; }
            set
            {
                _isTermsOfUseMode = value;
                OnPropertyChanged(nameof(IsTermsOfUseMode));
                // IsNextEnabled depends on this flag, so its binding must be notified too.
                OnPropertyChanged(nameof(IsNextEnabled));
            }
        }

        /// <summary>
        /// Gets or sets whether the terms are accepted. This will control the actual state of the next button
        /// </summary>
        public bool AreTermsAccepted
        {
            get { return _areTermsAccepted; }
            set 
            { 
                _areTermsAccepted = value;
                OnPropertyChanged(nameof(AreTermsAccepted));
                // Example: when the screen is opened from the terms-of-use panel, IsTermsOfUseMode
                // is true and Next is enabled with the box unticked; otherwise Next waits for this
                // value to become true.
                OnPropertyChanged(nameof(IsNextEnabled));
            }
        }
        /// <summary>
        /// Returns whether the next button is enable
        /// </summary>
        public bool IsNextEnabled => IsTermsOfUseMode || AreTermsAccepted;

        /// <summary>
        /// Command to go to the pages list
        /// </summary>
        public ICommand AcceptCommand { get; private set; }

        /// <summary>
        /// Command to cancel. In case of first run it will close the application
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Command to go back to the EULA screen
        /// </summary>
        public ICommand BackCommand { get; private set; }

        /// <summary>
        /// Gets or sets the text content.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseViewModel"/> class.
        /// </summary>
        /// <param name="mainWindowViewModel">The main window view model.</param>
        /// <param name="settingsManager">The setting manager.</param>
        /// <param name="presenter">The view model presenter</param>
        /// <param name="presenterInfo">The presenter info.</param>
        /// <param name="branding">The branding info.</param>
        /// <param name="cultureInformationProvider">The culture information provider.</param>
        public LicenseViewModel(MainWindowViewModel mainWindowViewModel, ISettingsManager settingsManager, ViewModelPresenter presenter, PresenterInfo.IPresenterInfo presenterInfo, IBranding branding, ICultureInformationProvider cultureInformationProvider)
        {
            _presenter = presenter;
            _mainWindowViewModel = mainWindowViewModel;
            _settingsManager = settingsManager;
            Text = presenterInfo.GetTextLicense(branding, cultureInformationProvider);

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            AcceptCommand = new DelegateBasedCommand(GoNext);

            // Shuts down the whole WPF application, not just this screen.
            CancelCommand = new DelegateBasedCommand(() => System.Windows.Application.Current.Shutdown());

            // Null is passed as the back argument; the presenter decides which state to return to.
            BackCommand = new DelegateBasedCommand(() => _presenter.Back(null));
        }

        private void GoNext()
        {
            // The key is the same string FirstRunViewModel uses. It is written before navigating,
            // so the next InputAction of either licence screen reads false.
            _settingsManager.SetValue(ShowLicenseSettingsKey, false, false);
            _mainWindowViewModel.ShowLicence = false;
            _presenter.Show(PanelStates.MainPageWithEmptyChannels);
        }

        /// <inheritdoc />
        public void InputAction(PanelStates panelStates)
        {
            // Must run before the setting check below, because terms-of-use mode suppresses the
            // forward.
            var isTermsOfUseMode = _presenter.PreviousState == PanelStates.TermsOfUse;

            IsTermsOfUseMode = isTermsOfUseMode;

            // A missing setting reads as false.
            var showLicense = _settingsManager.GetValue(ShowLicenseSettingsKey, false);
            
            //the following condition is true when first run
            if (!isTermsOfUseMode && !showLicense)
            {
                _presenter.Show(PanelStates.TermsOfUse);
            }

        }

        /// <inheritdoc />
        public void OutputAction()
        {
        }

        /// <inheritdoc />
        public bool BackAction(object args)
        {
            return true;
        }
    }
}
