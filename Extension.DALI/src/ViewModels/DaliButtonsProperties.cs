/*
 * A view-model bag of flags and captions for the DALI addressing and diagnostic buttons. Each
 * stored flag has its own setter and change notification. Several derived properties combine a
 * flag with IsEnabled, and the constructor listens to the class's own PropertyChanged so that a
 * change to IsEnabled re-raises them. Whenever HasConflict actually changes, its setter rebuilds
 * the localized conflict message. SetOverlappingGroupsCaption turns HasOverlappingGroups and a
 * capability flag into a two-slot caption array, so HasOverlappingGroups must be set before it is
 * called.
 */
using System.ComponentModel;

namespace Extension.DALI.ViewModels
{
    public class DaliButtonsProperties : lanleLor.Base.ViewModels.ViewModelBase
    {
        private bool _isAutomaticAddressingEnabled;
        /// <summary>
        /// This is the raw value behind both IsNewAddressingCapable and
        /// IsNewAddressingOrResettingEnabled, and only the second of them also checks IsEnabled.
        /// </summary>
        private bool _isStartNewAddressingEnabled;
        private bool _atLeastOneDeviceIsBurningIn;
        private bool _moreThan64DevicesDetected;
        private bool _allDaliDevicesAreMonitored;
        private bool _hasConflict;
        private bool _hasOverlappingGroups;
        private bool _hasGroupsError;
        private bool _ballastWithoutShortAddressDetected;
        private bool _conflictInDeviceTypeDetected;
        private bool _standbyShutdownActive;
        private bool _hasUnacknowledgedErrors;
        private bool _hasSomeDaliError;
        private string _conflictMessage;
        /// <summary>
        /// This placeholder is shown until a caller assigns CurrentDaliError.
        /// </summary>
        private string _currentDaliError = "-";
        /// <summary>
        /// Slot 0 holds the main caption and slot 1 the note on whether overlapping groups are
        /// supported. Both stay empty until SetOverlappingGroupsCaption runs.
        /// </summary>
        private string[] _showOverlappingGroupsCaption = { string.Empty, string.Empty };

        public DaliButtonsProperties()
        {
            // Listening to its own notifications lets an IsEnabled change coming from the base
            // class refresh the computed properties. Without this, bound controls would keep stale
            // enabled states.
            PropertyChanged += DaliButtonsPropertiesPropertyChanged;
        }

        void DaliButtonsPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsEnabled triggers the re-raise. ResolveConflictsEnabled,
            // IsManualTriggerDaliAddressingEnabled and IsNewAddressingOrResettingEnabled read
            // IsEnabled in their getters.
            if (e.PropertyName == nameof(IsEnabled))
            {
                OnPropertyChanged(nameof(ResolveConflictsEnabled));
                OnPropertyChanged(nameof(IsManualTriggerDaliAddressingEnabled));
                OnPropertyChanged(nameof(IsNewAddressingOrResettingEnabled));
                OnPropertyChanged(nameof(IsNewAddressingCapable));
            }
        }

        public bool AllDaliDevicesAraMonitored
        {
            get => _allDaliDevicesAreMonitored;
            // Like several setters here, this one raises the change even when the new value equals
            // the old one.
            set
            {
                _allDaliDevicesAreMonitored = value;
                OnPropertyChanged("AllDaliDevicesAraMonitored");
            }
        }

        public string CurrentDaliError
        {
            get => _currentDaliError;
            set
            {
                _currentDaliError = value;
                OnPropertyChanged("CurrentDaliError");
            }
        }

        public bool HasSomeDaliError
        {
            get => _hasSomeDaliError;
            set
            {
                _hasSomeDaliError = value;
                OnPropertyChanged("HasSomeDaliError");
            }
        }

        public string ConflictMessage
        {
            get => _conflictMessage;
            set
            {
                // Skipping an equal string avoids a second notification when SetConflictMessage
                // rebuilds the same text.
                if (_conflictMessage == value) return;
                _conflictMessage = value;
                OnPropertyChanged("ConflictMessage");
            }
        }

        /// <summary>
        /// This returns the stored flag alone, so it stays true while the view is disabled, unlike
        /// IsNewAddressingOrResettingEnabled.
        /// </summary>
        public bool IsNewAddressingCapable => _isStartNewAddressingEnabled;

        /// <summary>
        /// For example, HasConflict true with IsEnabled false gives false, so the resolve action
        /// stays off while the view is disabled.
        /// </summary>
        public bool ResolveConflictsEnabled => HasConflict && IsEnabled;

        public bool HasConflict
        {
            get => _hasConflict;
            set
            {
                if (_hasConflict == value) return;
                _hasConflict = value;

                // The message is rebuilt before the notifications, so listeners reacting to
                // HasConflict already see the matching text. ResolveConflictsEnabled is raised
                // here because its getter reads this flag.
                SetConflictMessage(_hasConflict);
                OnPropertyChanged("ResolveConflictsEnabled");
                OnPropertyChanged("HasConflict");
            }
        }

        public bool MoreThan64DevicesDetected
        {
            get => _moreThan64DevicesDetected;
            set
            {
                _moreThan64DevicesDetected = value;
                OnPropertyChanged("MoreThan64DevicesDetected");
            }
        }

        public bool ConflictInDeviceTypeDetected
        {
            get => _conflictInDeviceTypeDetected;
            set
            {
                _conflictInDeviceTypeDetected = value;
                OnPropertyChanged("ConflictInDeviceTypeDetected");
            }
        }

        public bool StandbyShutdownActive
        {
            get => _standbyShutdownActive;
            set
            {
                _standbyShutdownActive = value;
                OnPropertyChanged("StandbyShutdownActive");
            }
        }

        public bool AtLeastOneDeviceIsBurningIn
        {
            get => _atLeastOneDeviceIsBurningIn;
            set
            {
                _atLeastOneDeviceIsBurningIn = value;
                OnPropertyChanged("AtLeastOneDeviceIsBurningIn");
            }
        }

        public bool IsAutomaticAddressingEnabled
        {
            get => _isAutomaticAddressingEnabled;
            set
            {
                _isAutomaticAddressingEnabled = value;
                OnPropertyChanged("IsAutomaticAddressingEnabled");
                // IsManualTriggerDaliAddressingEnabled is the inverse of this flag, gated by
                // IsEnabled, so it must be re-raised as well.
                OnPropertyChanged("IsManualTriggerDaliAddressingEnabled");
            }
        }

        /// <summary>
        /// This is true only when automatic addressing is off and the view is enabled.
        /// </summary>
        public bool IsManualTriggerDaliAddressingEnabled => IsAutomaticAddressingEnabled == false && IsEnabled;

        public bool HasOverlappingGroups
        {
            get => _hasOverlappingGroups;
            set
            {
                if (_hasOverlappingGroups == value) return;
                _hasOverlappingGroups = value;
                OnPropertyChanged("HasOverlappingGroups");
            }
        }

        public bool HasGroupsError
        {
            get => _hasGroupsError;
            set
            {
                if (_hasGroupsError == value) return;
                _hasGroupsError = value;
                OnPropertyChanged("HasGroupsError");
            }
        }

        public bool IsNewAddressingOrResettingEnabled
        {
            // Setting true does not guarantee reading true: with IsEnabled false the getter
            // returns false even though the stored flag is true.
            get => _isStartNewAddressingEnabled && IsEnabled;
            set
            {
                // Both properties read this same field, so both are raised.
                _isStartNewAddressingEnabled = value;
                OnPropertyChanged("IsNewAddressingOrResettingEnabled");
                OnPropertyChanged("IsNewAddressingCapable");
            }
        }

        public bool BallastWithouthShortAddressDetected
        {
            get => _ballastWithoutShortAddressDetected;
            set
            {
                _ballastWithoutShortAddressDetected = value;
                OnPropertyChanged("BallastWithouthShortAddressDetected");
            }
        }

        public string[] ShowOverlappingGroupsCaption
        {
            get => _showOverlappingGroupsCaption;
            set
            {
                // This is a reference comparison. SetOverlappingGroupsCaption builds a new array
                // on each call, so its assignment always raises the change, even when the text is
                // identical.
                if (_showOverlappingGroupsCaption == value) return;
                _showOverlappingGroupsCaption = value;
                OnPropertyChanged("ShowOverlappingGroupsCaption");
            }
        }

        public bool HasUnacknowledgedErrors
        {
            get => _hasUnacknowledgedErrors;
            set
            {
                if (_hasUnacknowledgedErrors == value) return;
                _hasUnacknowledgedErrors = value;
                OnPropertyChanged("HasUnacknowledgedErrors");
            }
        }

        public void SetConflictMessage(bool hasConflict)
        {
            // The localized yes or no word is looked up by the flag and passed as the argument of
            // the ConflictWithDALIGroup format string.
            var yesNoString = Localization.LocalizableStrings.Messages[hasConflict ? "Yes" : "No"];
            ConflictMessage = string.Format((string) Localization.LocalizableStrings.Messages["ConflictWithDALIGroup"],
                yesNoString);
        }

        public void SetOverlappingGroupsCaption(bool overlapingGroupsCapable)
        {
            var messages = Localization.LocalizableStrings.Messages;
            var overlappingGroupsCaption = new string[2];
            // The three branches are mutually exclusive and cover every combination. Without
            // overlapping groups, the capability flag is ignored and the note is empty. For
            // example, HasOverlappingGroups true with overlapingGroupsCapable false gives
            // ShowAddressesInOverlappingGroups with OverlappingGroupsNotSupported.
            if (!HasOverlappingGroups)
            {
                overlappingGroupsCaption[0] = (string) messages["ThereAreNoOverlappingGroups"];
                overlappingGroupsCaption[1] = string.Empty;
            }

            if (HasOverlappingGroups && overlapingGroupsCapable)
            {
                overlappingGroupsCaption[0] = (string) messages["ShowAddressesInOverlappingGroups"];
                overlappingGroupsCaption[1] = (string) messages["OverlappingGroupsSupported"];
            }


            if (HasOverlappingGroups && overlapingGroupsCapable == false)
            {
                overlappingGroupsCaption[0] = (string) messages["ShowAddressesInOverlappingGroups"];
                overlappingGroupsCaption[1] = (string) messages["OverlappingGroupsNotSupported"];
            }

            ShowOverlappingGroupsCaption = overlappingGroupsCaption;
        }
    }
}
