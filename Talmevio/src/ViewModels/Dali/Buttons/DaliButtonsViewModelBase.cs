/*
 * Shared base for the gateway button panel. It owns the child view models for clearing and
 * resetting group memberships, new addressing and device status, and exposes the bindable flags
 * that enable or caption the panel's buttons. Actions that change the gateway, such as conflict
 * resolution and monitoring, first ask for confirmation through the message box service and then
 * send a command through the commands manager. Each then reads the device back through Execute,
 * which appends the description's update commands and runs the progress view model.
 * Overlapping-group checks ask the parent for duplicates, publish the channel's error state and
 * rebuild the caption pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    public abstract class DaliButtonsViewModelBase : ViewModelBase
    {
        protected readonly IEventAggregator _eventAggregator;
        protected readonly DaliAddressesAndGroupsViewModel _parent;
        protected readonly LightDeviceDescription _description;
        protected readonly DaliCommandsManager _commandsManager;
        protected readonly IMessageBoxService _messageBox;
        private bool _hasOverlappingGroups;
        private bool _hasGroupsError;
        private bool _isStartNewAddressingEnabled;
        private readonly ISimulationMode _simulationMode;
        private bool _isManualTriggerDaliAddressingEnabled;
        private bool _hasConflict;
        private bool _atLeastOneDeviceIsBurningIn;
        private string _conflictMessage;
        private bool _allDaliDevicesAreMonitored;
        /// <summary>
        /// Two-entry caption pair. Entry 0 is the button text and entry 1 the supporting note, both
        /// filled by SetOverlappingGroupsCaption.
        /// </summary>
        private string[] _showOverlappingGroupsCaption = { string.Empty, string.Empty };
        /// <summary>
        /// Holds "-" until a subclass sets a current error text.
        /// </summary>
        private string _currentDaliError = "-";
        private bool _isAutomaticAddressingEnabled;

        public bool ResetBallastsCapable { get; set; }

        public ClearSingleMembershipViewModel ClearSingleMembership { get; protected set; }

        public ClearAllMembershipsViewModel ClearAllMemberships { get; protected set; }

        public ResetSingleMembershipViewModel ResetSingleMembership { get; protected set; }

        public ResetAllMembershipsViewModel ResetAllMemberships { get; protected set; }

        public DaliStartNewAddressingViewModel NewAddressing { get; protected set; }

        public DaliDeviceStatusViewModel DeviceStatus { get; protected set; }

        private bool _isDgs11;
        public bool IsDgs11
        {
            get { return _isDgs11; }
            private set
            {
                _isDgs11 = value;
                OnPropertyChanged(() => IsDgs11);
            }
        }

        public bool IsAutomaticAddressingEnabled
        {
            get
            {
                return _isAutomaticAddressingEnabled;
            }
            // The manual trigger is derived from IsEnabled as it stands at the moment of this set.
            // For example, with the panel enabled, turning automatic addressing on makes the
            // manual trigger false, and turning it off makes it true. With the panel disabled it
            // is false either way.
            set
            {
                _isAutomaticAddressingEnabled = value;
                IsManualTriggerDaliAddressingEnabled = IsEnabled && !value;
                OnPropertyChanged(() => IsAutomaticAddressingEnabled);
            }
        }

        public bool IsManualTriggerDaliAddressingEnabled
        {
            get { return _isManualTriggerDaliAddressingEnabled; }
            private set
            {
                _isManualTriggerDaliAddressingEnabled = value;
                OnPropertyChanged(() => IsManualTriggerDaliAddressingEnabled);
            }
        }

        /// <summary>
        /// Reports the stored capability flag alone, whereas IsNewAddressingOrResettingEnabled also
        /// requires IsEnabled.
        /// </summary>
        public bool IsNewAddressingCapable
        {
            get
            {
                return _isStartNewAddressingEnabled;
            }
        }

        public bool AllDaliDevicesAraMonitored
        {
            get { return _allDaliDevicesAreMonitored; }
            internal set
            {
                _allDaliDevicesAreMonitored = value;
                OnPropertyChanged(() => AllDaliDevicesAraMonitored);
            }
        }

        public bool IsNewAddressingOrResettingEnabled
        {
            // A stored true with the panel disabled still reads false. The setter announces both
            // properties because both read the same field.
            get { return _isStartNewAddressingEnabled && IsEnabled; }
            set
            {
                _isStartNewAddressingEnabled = value;
                OnPropertyChanged(() => IsNewAddressingOrResettingEnabled);
                OnPropertyChanged(() => IsNewAddressingCapable);
            }
        }

        public string ConflictMessage
        {
            get { return _conflictMessage; }
            set
            {
                // Skips the notification when the text is unchanged.
                if (_conflictMessage == value)
                {
                    return;
                }
                _conflictMessage = value;
                OnPropertyChanged(() => ConflictMessage);
            }
        }

        public bool HasConflict
        {
            get { return _hasConflict; }
            set
            {
                // The early return means the conflict message and ResolveConflictsEnabled are
                // refreshed only when the flag really changes.
                if (_hasConflict == value)
                {
                    return;
                }

                _hasConflict = value;

                SetConflictMessage(_hasConflict);

                OnPropertyChanged(() => ResolveConflictsEnabled);
                OnPropertyChanged(() => HasConflict);
            }
        }

        public bool AtLeastOneDeviceIsBurningIn
        {
            get
            {
                return _atLeastOneDeviceIsBurningIn;
            }
            protected set
            {
                _atLeastOneDeviceIsBurningIn = value;
                OnPropertyChanged(() => AtLeastOneDeviceIsBurningIn);
            }
        }

        public bool ResolveConflictsEnabled
        {
            // Has no field of its own. The HasConflict setter and the read/write handlers announce
            // it, because it changes with either input.
            get { return HasConflict && IsEnabled; }
        }

        public bool HasOverlappingGroups
        {
            get
            {
                return _hasOverlappingGroups;
            }
            set
            {
                if (_hasOverlappingGroups == value)
                {
                    return;
                }
                _hasOverlappingGroups = value;
                OnPropertyChanged(() => HasOverlappingGroups);
            }
        }

        public bool HasGroupsError
        {
            get
            {
                return _hasGroupsError;
            }
            set
            {
                if (_hasGroupsError == value)
                {
                    return;
                }
                _hasGroupsError = value;
                OnPropertyChanged(() => HasGroupsError);
            }
        }

        public string CurrentDaliError
        {
            get { return _currentDaliError; }
            protected set
            {
                _currentDaliError = value;
                OnPropertyChanged(() => CurrentDaliError);
            }
        }

        public string[] ShowOverlappingGroupsCaption
        {
            get { return _showOverlappingGroupsCaption; }
            set
            {
                // Compares by reference. SetOverlappingGroupsCaption always builds a new array, so
                // its updates are never suppressed here.
                if (_showOverlappingGroupsCaption == value)
                {
                    return;
                }
                _showOverlappingGroupsCaption = value;
                OnPropertyChanged(() => ShowOverlappingGroupsCaption);
            }
        }

        /// <summary>
        /// Every membership child view model gets the same parent, message box, event aggregator,
        /// simulation mode, commands manager and refresh provider as this panel. The reset view
        /// models also get the communication controller, and the reset-all view model also gets the
        /// generation filter.
        /// </summary>
        protected DaliButtonsViewModelBase(DaliAddressesAndGroupsViewModel parent,
            IEventAggregator eventAggregator,
            LightDeviceDescription lightDeviceDescription,
            IMessageBoxService messageBox, ISimulationMode simulationMode, DaliCommandsManager commandsManager,
            ReadTimeoutManagerViewModel readTimeoutManagerViewModel,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            ICommunicationController communicationController,
            INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter, IDispatcherService dispatcherService)
        {
            _parent = parent;
            _eventAggregator = eventAggregator;
            _description = lightDeviceDescription;
            _messageBox = messageBox;
            _commandsManager = commandsManager;
            _simulationMode = simulationMode;
            ResetBallastsCapable = lightDeviceDescription.DaliParams.ResetBallastsCapable;
            ClearSingleMembership = new ClearSingleMembershipViewModel(parent, messageBox, _eventAggregator,
                simulationMode, commandsManager, propertiesToBeRefreshedProvider);
            ClearAllMemberships = new ClearAllMembershipsViewModel(parent, messageBox, _eventAggregator,
                simulationMode,
                commandsManager, propertiesToBeRefreshedProvider);

            ResetSingleMembership = new ResetSingleMembershipViewModel(parent,
                messageBox,
                _eventAggregator, simulationMode,
                commandsManager,
                propertiesToBeRefreshedProvider,
                communicationController);
            
            ResetAllMemberships = new ResetAllMembershipsViewModel(parent,
                messageBox,
                _eventAggregator,
                simulationMode,
                commandsManager,
                propertiesToBeRefreshedProvider,
                communicationController,
                newDaliGenerationCommunicationFilter);

            // Reads the parent's Channel at construction time, so the parent must already have its
            // channel when this panel is built.
            NewAddressing = new DaliStartNewAddressingViewModel(_parent.Channel, _eventAggregator, messageBox,
                commandsManager, _description,
                readTimeoutManagerViewModel,
                communicationController,
                propertiesToBeRefreshedProvider,
                newDaliGenerationCommunicationFilter);
            // The status view model is visible only when the description reports device status.
            DeviceStatus = new DaliDeviceStatusViewModel(_description.DaliParams.HasDeviceStatus);
            IsDgs11 = lightDeviceDescription.DaliParams.IsDgs11;

            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
            {
                // A true event value disables the panel. ResolveConflictsEnabled depends on
                // IsEnabled and is announced again.
                IsEnabled = !b;
                OnPropertyChanged(() => ResolveConflictsEnabled);
                OnPropertyChanged(() => IsNewAddressingOrResettingEnabled);
            });
        }

        public virtual void UseGatewayValues()
        {
            const MessageBoxButton messageBoxButton = MessageBoxButton.YesNo;
            const MessageBoxImage messageBoxImage = MessageBoxImage.Question;
            const MessageBoxResult messageBoxResult = MessageBoxResult.No;
            // The default answer is No, so the conflict is resolved only after an explicit Yes.
            // Declining sends no command and starts no read.
            if (_messageBox.Show(
                (string)LocalizableStrings.
                        Messages[
                            "TheGatewayValuesWillBeUsedToSolveConflicts"] +
                    Environment.NewLine + LocalizableStrings.Messages["AreYouSure"],
                (string)LocalizableStrings.Messages["UseGatewayValues"],
                messageBoxButton, messageBoxImage, messageBoxResult) == MessageBoxResult.Yes)
            {
                _commandsManager.SolveConflict(0);
                // An empty list means only the description's update commands run, which reads the
                // values back after the conflict is resolved.
                Execute(new List<string>());
            }
        }

        public virtual void UseBallastValues()
        {
            const MessageBoxButton messageBoxButton = MessageBoxButton.YesNo;
            const MessageBoxImage messageBoxImage = MessageBoxImage.Question;
            const MessageBoxResult messageBoxResult = MessageBoxResult.No;
            // Same confirmation flow as UseGatewayValues, with the ballast-specific texts and a
            // different argument to SolveConflict.
            if (_messageBox.Show(
                (string)LocalizableStrings.Messages["TheBallastValuesWillBeUsedToSolveConflicts"] +
                Environment.NewLine + LocalizableStrings.Messages["AreYouSure"],
                (string)LocalizableStrings.Messages["UseBallastValues"],
                messageBoxButton, messageBoxImage,
                messageBoxResult) == MessageBoxResult.Yes)
            {
                _commandsManager.SolveConflict(1);
                Execute(new List<string>());
            }
        }

        public virtual void SetDaliDeviceMonitoring()
        {
            const MessageBoxButton messageBoxButton = MessageBoxButton.YesNo;
            const MessageBoxImage messageBoxImage = MessageBoxImage.Question;
            const MessageBoxResult messageBoxResult = MessageBoxResult.No;
            if (_messageBox.Show(
                (string)LocalizableStrings.Messages["TheSetOfMonitoredBallastsWillBeChanged"] +
                Environment.NewLine + LocalizableStrings.Messages["AreYouSure"],
                (string)LocalizableStrings.Messages["SetDaliDeviceMonitoring"],
                messageBoxButton, messageBoxImage,
                messageBoxResult) == MessageBoxResult.Yes)
            {
                // Order matters. The slave search is queued first, then the parent re-detects
                // ballasts, and only then are the update commands run to read the new state.
                _commandsManager.SearchSlaves();
                _parent.DetectBallasts();
                Execute(new List<string>());
            }
        }

        /// <summary>
        /// Fills the localized ConflictWithDALIGroup format with the localized "Yes" or "No". For
        /// example, a true flag puts the "Yes" text into the message.
        /// </summary>
        protected void SetConflictMessage(bool hasConflict)
        {
            var stringResult = LocalizableStrings.Messages[hasConflict ? "Yes" : "No"];
            ConflictMessage = string.Format((string)LocalizableStrings.Messages["ConflictWithDALIGroup"],
                stringResult);
        }

        /// <summary>
        /// Changes the list it is given in place. The description's update commands are appended
        /// after any operations already in it, and the whole list then runs through the progress
        /// view model. Simulation mode's current state is passed along with it.
        /// </summary>
        protected void Execute(List<string> operations)
        {
            operations.AddRange(_commandsManager.RequestUpdateCommands(_description));
            PropertiesReadingProgressViewModel.Execute(operations, _eventAggregator,
                _commandsManager, _simulationMode.IsEnabled, true);
        }

        public void CheckIfHasOverlappingGroups()
        {
            // HasGroupsError is true only when duplicates exist and the device cannot hold
            // overlapping groups. For example, duplicates on a capable device give
            // HasOverlappingGroups true and HasGroupsError false.
            HasOverlappingGroups = _parent.FindDuplicates().Any();
            HasGroupsError = HasOverlappingGroups && !_description.DaliParams.OverlappingGroupsCapable;
            // Publishes the channel and its error flag on every call, even when nothing changed,
            // so listeners always see the latest state.
            _eventAggregator.GetEvent<DaliErrorEvent>().Publish(new Tuple<byte, bool>(_parent.Channel, HasGroupsError));
            // Must run after both flags are set, because the caption is chosen from them.
            SetOverlappingGroupsCaption();
        }

        private void SetOverlappingGroupsCaption()
        {
            var messages = LocalizableStrings.Messages;
            var showOverlappingGroupsCaption = new string[2];
            // The three conditions exclude each other. No overlap gives an empty note; an overlap
            // gives a supported or a not-supported note, depending on the device's capability.
            if (!HasOverlappingGroups)
            {
                showOverlappingGroupsCaption[0] = (string)messages["ThereAreNoOverlappingGroups"];
                showOverlappingGroupsCaption[1] = string.Empty;
            }
            if (HasOverlappingGroups &&
                _description.DaliParams.OverlappingGroupsCapable)
            {
                showOverlappingGroupsCaption[0] = (string)messages["ShowAddressesInOverlappingGroups"];
                showOverlappingGroupsCaption[1] = (string)messages["OverlappingGroupsSupported"];
            }
            if (HasOverlappingGroups &&
                !_description.DaliParams.OverlappingGroupsCapable)
            {
                showOverlappingGroupsCaption[0] = (string)messages["ShowAddressesInOverlappingGroups"];
                showOverlappingGroupsCaption[1] = (string)messages["OverlappingGroupsNotSupported"];
            }
            ShowOverlappingGroupsCaption = showOverlappingGroupsCaption;
        }

        /// <summary>
        /// Does nothing here. Subclasses override it to react to a channel status.
        /// </summary>
        public virtual void SetChannelStatus(ChannelStatus channelStatus)
        {
            
        }
    }
}
