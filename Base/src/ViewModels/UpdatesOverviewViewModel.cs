/*
 * Summarizes whether the application needs an update by copying the update manager's state when
 * Refresh is called. Nothing changes until Refresh runs; after that, the text and NeedsUpdate
 * follow the new state.
 */
using System;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Utils;

namespace lanleLor.Base.ViewModels
{
    public class UpdatesOverviewViewModel : ViewModelBase, IUpdateOverview
    {
        private AssemblyState _updateState;
        private System.Version _newVersion;
        private readonly IUpdateManager _updateManager;
        private bool _isVisible;

        public UpdatesOverviewViewModel(IUpdateManager updateManager)
        {
            _updateManager = updateManager;
        }

        public AssemblyState UpdateState
        {
            get { return _updateState; }
            private set
            {
                _updateState = value;
                OnPropertyChanged(nameof(UpdateState));
                // OverviewText and NeedsUpdate are derived from UpdateState, so they are announced
                // with it.
                OnPropertyChanged(nameof(OverviewText));
                OnPropertyChanged(nameof(NeedsUpdate));
            }
        }

        /// <summary>
        /// IsConnectedToUpdateServer and IsVisible have private setters that are never used here,
        /// so both stay false.
        /// </summary>
        public bool IsConnectedToUpdateServer { get; private set; }

        public System.Version NewVersion
        {
            get { return _newVersion; }
            private set
            {
                _newVersion = value;
                OnPropertyChanged(nameof(OverviewText));
            }
        }

        public bool NeedsUpdate => UpdateState == AssemblyState.VersionMismatch;

        /// <summary>
        /// When an update is needed, the text receives the installed version and NewVersion as its
        /// two format arguments. Otherwise the up-to-date text is used.
        /// </summary>
        public string OverviewText => UpdateState == AssemblyState.VersionMismatch
            ? string.Format(LocalizableStrings.Instance.GetString(nameof(LocalizableStrings.lanleLorNeedsUpdate)), lanleLor.Version.Version.VersionNumbers, NewVersion)
            : LocalizableStrings.Instance.GetString(nameof(LocalizableStrings.lanleLorIsUpToDate));

        public bool IsVisible
        {
            get { return _isVisible; }
            private set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public void Refresh()
        {
            NewVersion = _updateManager.NewVersion;
            // NewVersion is set before UpdateState, so when the last notification fires both
            // values are current.
            UpdateState = _updateManager.IsUpToDate ? AssemblyState.VersionMatch : AssemblyState.VersionMismatch;
        }
    }
}
