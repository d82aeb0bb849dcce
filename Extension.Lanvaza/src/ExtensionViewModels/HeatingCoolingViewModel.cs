/*
 * Presents one channel's heating, cooling and presence state and the commands that switch them or
 * send a simulated room temperature. ChannelStatus decides whether the section is enabled;
 * AutomaticStatus supplies the indicators, labels and temperature text, and its setter raises
 * every property derived from it. Each toggle sends the inverse of the current AutomaticStatus
 * flag, so the displayed state changes only when a later read assigns a new AutomaticStatus.
 */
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
    internal class HeatingCoolingViewModel : ViewModelBase
    {
        private ChannelStatus _channelStatus;
        private AutomaticStatus _automaticStatus;

        /// <summary>
        /// Automatic mode and heating/cooling must both be enabled on the channel; either flag
        /// false disables the section.
        /// </summary>
        public bool IsEnabled => ChannelStatus.AutomaticEnabled && ChannelStatus.HeatingCoolingEnabled;

        public ChannelStatus ChannelStatus
        {
            get => _channelStatus;
            set
            {
                _channelStatus = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public AutomaticStatus AutomaticStatus
        {
            get => _automaticStatus;
            set
            {
                _automaticStatus = value;
                OnPropertyChanged(nameof(IsEnabled));
                OnPropertyChanged(nameof(Presence));
                OnPropertyChanged(nameof(Heating));
                OnPropertyChanged(nameof(Cooling));

                OnPropertyChanged(nameof(PresenceLabel));
                OnPropertyChanged(nameof(HeatingLabel));
                OnPropertyChanged(nameof(CoolingLabel));

                OnPropertyChanged(nameof(RoomTemperature));
            }
        }

        public ICommand TogglePresence { get; }

        public ICommand ToggleHeating { get; }

        public ICommand ToggleCooling { get; }

        public ICommand SimulateRoomTemperature { get; }

        /// <summary>
        /// Reached means the presence flag is set in the latest AutomaticStatus.
        /// </summary>
        public Status Presence =>
            AutomaticStatus.PresenceActive
                ? Status.Reached
                : Status.NotReached;

        public Status Heating =>
            AutomaticStatus.HeatingActive
                ? Status.Reached
                : Status.NotReached;

        public Status Cooling =>
            AutomaticStatus.CoolingActive
                ? Status.Reached
                : Status.NotReached;

        /// <summary>
        /// Formats the raw value with a Celsius suffix, for example 21 gives "21°C".
        /// </summary>
        public string RoomTemperature => $"{AutomaticStatus.RoomTemperature}°C";

        /// <summary>
        /// Sent as entered, without the percentage scaling used for positions in the automatic
        /// view.
        /// </summary>
        public int NewRoomTemperature { get; set; }

        /// <summary>
        /// Labels name the action the button will take: an active flag shows Deactivate, an
        /// inactive one Activate.
        /// </summary>
        public string PresenceLabel =>
            AutomaticStatus.PresenceActive
                ? LocalizableStrings.Messages["Deactivate"].ToString()
                : LocalizableStrings.Messages["Activate"].ToString();

        public string HeatingLabel =>
            AutomaticStatus.HeatingActive
                ? LocalizableStrings.Messages["Deactivate"].ToString()
                : LocalizableStrings.Messages["Activate"].ToString();

        public string CoolingLabel =>
            AutomaticStatus.CoolingActive
                ? LocalizableStrings.Messages["Deactivate"].ToString()
                : LocalizableStrings.Messages["Activate"].ToString();

        internal HeatingCoolingViewModel(byte channel, ICommunicationController communicationController,
            IOperationCreator operationCreator)
        {
            // Initial statuses for the channel so the bindings have values before the first reads
            // arrive.
            ChannelStatus = new ChannelStatus(channel);
            AutomaticStatus = new AutomaticStatus(channel);

            TogglePresence = new DelegateBasedCommand(() =>
            {
                // 0x00 switches presence off when it is active, 0x01 switches it on otherwise;
                // heating and cooling below follow the same rule.
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel,
                        (byte)(AutomaticStatus.PresenceActive ? 0x00 : 0x01), LanvazaOperation.Operation1, ObjectIndex.Presence),
                    Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });

            ToggleHeating = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel,
                        (byte)(AutomaticStatus.HeatingActive ? 0x00 : 0x01), LanvazaOperation.Operation1, ObjectIndex.Heating),
                    Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });

            ToggleCooling = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel,
                        (byte)(AutomaticStatus.CoolingActive ? 0x00 : 0x01), LanvazaOperation.Operation1, ObjectIndex.Cooling),
                    Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });

            SimulateRoomTemperature = new DelegateBasedCommand(() =>
            {
                // NewRoomTemperature is passed as is, with no scaling here.
                communicationController.Schedule(
                    operationCreator.CreateChannelSpecificOperation(channel, NewRoomTemperature, LanvazaOperation.Operation1,
                        ObjectIndex.SetRoomTemperature), Priority.OperationCalledByUser,
                    ExecutionMode.SingleExecutionFirst);
            });
        }
    }
}
