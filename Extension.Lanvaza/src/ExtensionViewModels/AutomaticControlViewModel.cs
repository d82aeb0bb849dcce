/*
 * Presents one channel's automatic and sun-protection state and turns user actions into device
 * writes. Two status objects are assigned from outside: ChannelStatus decides whether automatic
 * control is enabled and whether slat features show, and AutomaticStatus drives the labels and
 * indicators. Each setter raises change notices for every derived property that reads it, so
 * bindings refresh together. The commands read the current AutomaticStatus when they run to pick
 * the value they send, and the position commands scale a percentage to a byte.
 */
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Communication;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Localization;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels
{
    internal class AutomaticControlViewModel : ViewModelBase
    {
        private ChannelStatus _channelStatus;
        private AutomaticStatus _automaticStatus;
        /// <summary>
        /// Only Visible in BlindsMode; it is recomputed on every ChannelStatus assignment.
        /// </summary>
        private Visibility _slatRelatedFeaturesVisibility;

        public ICommand ToggleAutomaticMode { get; }

        public ICommand ToggleSun { get; }

        public ICommand SetPositionHeightForSun { get; }

        public ICommand SetPositionSlatForSun { get; }
        /// <summary>
        /// Replaced as a whole after each automatic-status read; the rendered positions are raised
        /// here too because they read both statuses.
        /// </summary>
        public AutomaticStatus AutomaticStatus
        {
            get => _automaticStatus;
            set
            {
                _automaticStatus = value;
                OnPropertyChanged(nameof(AutomaticDisplayStatus));
                OnPropertyChanged(nameof(ActivateAutomaticLabel));

                OnPropertyChanged(nameof(SunLabel));
                OnPropertyChanged(nameof(AutoDisableStatus));
                OnPropertyChanged(nameof(SunStatus));

                OnPropertyChanged(nameof(PositionHeightAutomaticRendered));
                OnPropertyChanged(nameof(PositionSlatAutomaticRendered));
            }
        }

        public ChannelStatus ChannelStatus
        {
            get => _channelStatus;
            set
            {
                _channelStatus = value;
                OnPropertyChanged(nameof(IsAutomaticControlEnabled));
                OnPropertyChanged(nameof(DirectOperationStatus));
                OnPropertyChanged(nameof(PositionHeightAutomaticRendered));
                OnPropertyChanged(nameof(PositionSlatAutomaticRendered));

                // Slat controls apply only to blinds; every other operating mode, including
                // Unused, collapses them.
                SlatRelatedFeaturesVisibility =
                    _channelStatus.OperatingMode == OperatingMode.BlindsMode
                        ? Visibility.Visible
                        : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Read-only pass-through, refreshed whenever ChannelStatus is replaced.
        /// </summary>
        public bool IsAutomaticControlEnabled => ChannelStatus.AutomaticEnabled;

        public string ActivateAutomaticLabel =>
            AutomaticStatus.AutomaticActive
                ? LocalizableStrings.Messages["Deactivate"].ToString()
                : LocalizableStrings.Messages["Activate"].ToString();

        public string SunLabel =>
            AutomaticStatus.SunActive
                ? LocalizableStrings.Messages["Deactivate"].ToString()
                : LocalizableStrings.Messages["Activate"].ToString();

        public Status AutomaticDisplayStatus =>
            AutomaticStatus.AutomaticActive
                ? Status.Reached
                : Status.NotReached;

        /// <summary>
        /// Unlike the other indicators this one is inverted: DirectOperationEnabled true shows
        /// NotReached, false shows Reached.
        /// </summary>
        public Status DirectOperationStatus =>
            ChannelStatus.DirectOperationEnabled
                ? Status.NotReached
                : Status.Reached;

        public Status AutoDisableStatus =>
            AutomaticStatus.AutoDisableActive
                ? Status.Reached
                : Status.NotReached;

        public Status SunStatus =>
            AutomaticStatus.SunActive
                ? Status.Reached
                : Status.NotReached;

        /// <summary>
        /// Height rendering needs the whole ChannelStatus, while the slat variant below needs only
        /// its operating mode.
        /// </summary>
        public string PositionHeightAutomaticRendered
            => DataRenderers.RenderHeightPosition(ChannelStatus, AutomaticStatus.PositionHeightAutomatic);

        public string PositionSlatAutomaticRendered
            => DataRenderers.RenderSlatPosition(ChannelStatus.OperatingMode, AutomaticStatus.PositionSlatAutomatic);

        /// <summary>
        /// Treated as a percentage: SetPositionHeightForSun maps 0..100 to 0..255 only when it
        /// runs.
        /// </summary>
        public byte NewPositionHeightAutomatic { get; set; }

        public byte NewPositionSlatAutomatic { get; set; }

        public Visibility SlatRelatedFeaturesVisibility
        {
            get => _slatRelatedFeaturesVisibility;
            private set
            {
                _slatRelatedFeaturesVisibility = value;
                OnPropertyChanged(nameof(SlatRelatedFeaturesVisibility));
            }
        }

        internal AutomaticControlViewModel(byte channel, ICommunicationController communicationController,
            IOperationCreator operationCreator)
        {
            // Initial statuses for the channel so the derived properties have data before the
            // first device read replaces them; assigning through the setters also sets the slat
            // visibility.
            ChannelStatus = new ChannelStatus(channel);
            AutomaticStatus = new AutomaticStatus(channel);

            ToggleAutomaticMode = new DelegateBasedCommand(() =>
            {
                // Sends the opposite of the current state: 0x00 when automatic mode is active,
                // 0x01 when it is not. AutomaticStatus is not changed here, so the view only
                // changes once it is reassigned from a later read.
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel,
                        (byte)(AutomaticStatus.AutomaticActive ? 0x00 : 0x01), LanvazaOperation.Operation1,
                        ObjectIndex.AutomaticMode), Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });

            ToggleSun = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel,
                        (byte)(AutomaticStatus.SunActive ? 0x00 : 0x01), LanvazaOperation.Operation1, ObjectIndex.Sun),
                    Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });

            SetPositionHeightForSun = new DelegateBasedCommand(() =>
            {
                // Scales the percentage to a byte and truncates: 50 gives 50 / 100 * 255 = 127.5,
                // sent as 127; 100 gives 255.
                var targetPosition = (byte)(NewPositionHeightAutomatic / 100.0 * 255.0);
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel,
                    targetPosition, LanvazaOperation.Operation1, ObjectIndex.PositionHeightForSun), Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });

            SetPositionSlatForSun = new DelegateBasedCommand(() =>
            {
                // Same scaling as the height: 30 gives 76.5, sent as 76.
                var targetPositionSlat = (byte)(NewPositionSlatAutomatic / 100.0 * 255.0);
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel,
                    targetPositionSlat, LanvazaOperation.Operation1, ObjectIndex.PositionSlatForSun), Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });
        }
    }
}
