/*
 * Shows one channel's weather alarms and safety states and lets the user toggle forced operation
 * and block. Assigning ChannelStatus raises notifications for the computed alarm statuses. Through
 * their own setters, it also updates the toggle labels, the block visibility and the enabled
 * flags. The two commands read the current status when they are executed and request the opposite
 * state.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Communication;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Localization;
using lanleLor.Lanvaza.Model;
using System.Windows;
using System.Windows.Input;

namespace lanleLor.Lanvaza.ExtensionViewModels
{
    public class WeatherSafetyAlarmsViewModel : ViewModelBase
    {
        private ChannelStatus _channelStatus;
        private string _forceOperationLabel;
        private string _blockOperationLabel;
        /// <summary>
        /// Localized labels, fetched once in the constructor and swapped in by the ChannelStatus
        /// setter.
        /// </summary>
        private readonly string _activateLabel;
        private readonly string _deactivateLabel;
        private bool _positiveControlEnabled;
        private bool _forcedOperationEnabled;
        private Visibility _blockOperationVisibility;

        public ChannelStatus ChannelStatus
        {
            get => _channelStatus;
            set
            {
                _channelStatus = value; 
                OnPropertyChanged(nameof(WindAlarm1));
                OnPropertyChanged(nameof(WindAlarm2));
                OnPropertyChanged(nameof(WindAlarm3));
                OnPropertyChanged(nameof(RainAlarm));
                OnPropertyChanged(nameof(FrostAlarm));
                OnPropertyChanged(nameof(ForcedOperation));
                OnPropertyChanged(nameof(Lock));
                OnPropertyChanged(nameof(PositiveControlEnabled));
                // Each label names the action its button would take: Deactivate while the state is
                // on, Activate while it is off.
                ForceOperationLabel = value.ForcedOperation ? _deactivateLabel : _activateLabel;
                BlockOperationLabel = value.LockActive ? _deactivateLabel : _activateLabel;
                BlockOperationVisibility = value.BlockEnabled ? Visibility.Visible : Visibility.Collapsed;
                PositiveControlEnabled = value.PositiveControlEnabled;
                ForcedOperationEnabled = value.ForcedOperationEnabled;
            }
        }

        /// <summary>
        /// Alarm flags map to Critical, while forced operation and lock below map to Warning
        /// instead.
        /// </summary>
        public Status WindAlarm1 => ChannelStatus.WindAlarm1 ? Status.Critical : Status.Ok;

        public Status WindAlarm2 => ChannelStatus.WindAlarm2 ? Status.Critical : Status.Ok;

        public Status WindAlarm3 => ChannelStatus.WindAlarm3 ? Status.Critical : Status.Ok;

        public Status RainAlarm => ChannelStatus.RainAlarm ? Status.Critical : Status.Ok;

        public Status FrostAlarm => ChannelStatus.FrostAlarm ? Status.Critical : Status.Ok;

        public Status ForcedOperation => ChannelStatus.ForcedOperation ? Status.Warning : Status.Ok;

        public Status Lock => ChannelStatus.LockActive ? Status.Warning : Status.Ok;

        public bool PositiveControlEnabled
        {
            get => _positiveControlEnabled;
            private set
            {
                _positiveControlEnabled = value;
                OnPropertyChanged(nameof(PositiveControlEnabled));
            }
        }

        public string ForceOperationLabel
        {
            get => _forceOperationLabel;
            set
            {
                _forceOperationLabel = value;
                OnPropertyChanged(nameof(ForceOperationLabel));
            }
        }

        /// <summary>
        /// Copied from the status on each update; the private setter means only the ChannelStatus
        /// setter changes it.
        /// </summary>
        public bool ForcedOperationEnabled
        {
            get => _forcedOperationEnabled;
            private set
            {
                _forcedOperationEnabled = value;
                OnPropertyChanged(nameof(ForcedOperationEnabled));
            }
        }

        public string BlockOperationLabel
        {
            get => _blockOperationLabel;
            set
            {
                _blockOperationLabel = value;
                OnPropertyChanged(nameof(BlockOperationLabel));
            }
        }

        public Visibility BlockOperationVisibility
        {
            get => _blockOperationVisibility;
            set
            {
                _blockOperationVisibility = value;
                OnPropertyChanged(nameof(BlockOperationVisibility));
            }
        }

        internal WeatherSafetyAlarmsViewModel(byte channel, ICommunicationController communicationController, IOperationCreator operationCreator)
        {
            // Runs the ChannelStatus setter before the localized labels are loaded, so the labels
            // it assigns are null; the two assignments after the label lookups replace them with a
            // dash, which stays until the next status arrives.
            ChannelStatus = new ChannelStatus(channel);
            _activateLabel = LocalizableStrings.Messages["Activate"].ToString();
            _deactivateLabel = LocalizableStrings.Messages["Deactivate"].ToString();
            ForceOperationLabel = "-";
            BlockOperationLabel = "-";

            ToggleForceOperationCommand = new DelegateBasedCommand(() =>
            {
                // Sends 0 when forced operation is on and 1 when it is off, reading ChannelStatus
                // at execution time so it targets the most recently received state.
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, ChannelStatus.ForcedOperation ? (byte)0 : (byte)1, LanvazaOperation.Operation2, ObjectIndex.ForcedOperation), Priority.Normal, ExecutionMode.Once);
            });
            ToggleBlockCommand = new DelegateBasedCommand(() =>
            {
                // Same pattern for block, keyed on LockActive rather than BlockEnabled, which only
                // controls the button's visibility.
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, ChannelStatus.LockActive ? (byte)0 : (byte)1, LanvazaOperation.Operation2, ObjectIndex.Block), Priority.Normal, ExecutionMode.Once);
            });
        }

        public ICommand ToggleForceOperationCommand { get; }

        public ICommand ToggleBlockCommand { get; }
    }
}
