/*
 * Presents one channel's drive position, travel-range state and end-position status for binding,
 * and turns button presses into scheduled channel operations. A new ChannelStatus is pushed in
 * through the ChannelStatus property, and every display property is computed from it on read, so
 * the setter only has to raise change notifications. The commands capture the channel number,
 * communication controller and operation creator from the constructor. Each one schedules a single
 * operation at normal priority to run once. Target positions are typed into DesiredPositionHeight
 * and DesiredPositionSlat, which the move-to commands read when they are executed.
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
    public class ControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Current channel snapshot, replaced wholesale by the ChannelStatus setter; the
        /// constructor seeds it, so the computed properties always have a status to read.
        /// </summary>
        private ChannelStatus _channelStatus;
        private TimesResult _timesResult;
        private int _desiredPositionHeight;
        private int _desiredPositionSlat;

        public ChannelStatus ChannelStatus
        {
            get => _channelStatus;
            // Every computed property listed here reads ChannelStatus; a new property that depends
            // on the status must be added to this list, or its binding will keep showing the old
            // value.
            set
            {
                _channelStatus = value;
                OnPropertyChanged(nameof(PositionHeightRendered));
                OnPropertyChanged(nameof(PositionSlatRendered));
                OnPropertyChanged(nameof(PositionValid));
                OnPropertyChanged(nameof(SlatValid));
                OnPropertyChanged(nameof(TravelDetectionButtonText));
                OnPropertyChanged(nameof(IsLimitedTravelRangeEnabled));
                OnPropertyChanged(nameof(LimitedTravelRange));
                OnPropertyChanged(nameof(ToggleTravelRangeButtonText));
                OnPropertyChanged(nameof(UpperPosition));
                OnPropertyChanged(nameof(LowerPosition));
                OnPropertyChanged(nameof(SlatsOperationsVisibility));
                OnPropertyChanged(nameof(SlatsAvailable));
            }
        }

        public TimesResult TimesResult
        {
            get => _timesResult;
            set
            {
                _timesResult = value;
                OnPropertyChanged(nameof(TimesResult));
            }
        }

        public int PositionHeight => _channelStatus.PositionHeight;

        public int PositionSlat => _channelStatus.PositionSlat;

        /// <summary>
        /// The int position is cast to byte for the renderer; height rendering receives the whole
        /// status, while slat rendering below needs only the operating mode.
        /// </summary>
        public string PositionHeightRendered => DataRenderers.RenderHeightPosition(ChannelStatus, (byte)PositionHeight);

        public string PositionSlatRendered => DataRenderers.RenderSlatPosition(ChannelStatus.OperatingMode, (byte)PositionSlat);

        public Status PositionValid => ChannelStatus.PositionValid ? Status.Critical : Status.Ok;

        public Status SlatValid => ChannelStatus.SlatValid ? Status.Critical : Status.Ok;

        /// <summary>
        /// Critical here means the limited travel range is active, and ToggleLimitedTravelRange
        /// relies on this mapping to decide which state to request.
        /// </summary>
        public Status LimitedTravelRange => ChannelStatus.LimitedTravelRangeIsActive ? Status.Critical : Status.Ok;

        public Status UpperPosition => DataRenderers.ConvertToUpperPositionStatus(ChannelStatus.OperatingMode, ChannelStatus.PositionHeight);

        public Status LowerPosition => DataRenderers.ConvertToLowerPositionStatus(ChannelStatus.OperatingMode, ChannelStatus.PositionHeight);

        public bool IsLimitedTravelRangeEnabled => ChannelStatus.LimitTravelRangeMode != LimitTravelRangeMode.Disabled;

        /// <summary>
        /// Only the label depends on TravelDetectionEnabled; TriggerTravelDetection schedules the
        /// same operation in both cases.
        /// </summary>
        public string TravelDetectionButtonText => ChannelStatus.TravelDetectionEnabled ? LocalizableStrings.Messages["TriggerTravelDetection"].ToString() : LocalizableStrings.Messages["TriggerReferenceMovement"].ToString();
        
        public string ToggleTravelRangeButtonText => ChannelStatus.LimitedTravelRangeIsActive ? LocalizableStrings.Messages["Deactivate"].ToString() : LocalizableStrings.Messages["Activate"].ToString();

        public ICommand MoveUp { get; }

        public ICommand MoveDown { get; }

        public ICommand StepUp { get; }

        public ICommand StepDown { get; }

        public ICommand Stop { get; }

        public ICommand MoveToHeightPosition { get; }

        public ICommand MoveToSlatPosition { get; }

        public ICommand TriggerTravelDetection { get; }

        public ICommand ToggleLimitedTravelRange { get; }

        /// <summary>
        /// SlatsOperationsVisibility and SlatsAvailable use the same test, so slat controls are
        /// shown and enabled only in blinds mode.
        /// </summary>
        public Visibility SlatsOperationsVisibility => ChannelStatus.OperatingMode != OperatingMode.BlindsMode ? Visibility.Collapsed : Visibility.Visible;

        /// <summary>
        /// Copied once from SupportedFeatures in the constructor and never announced as changed.
        /// </summary>
        public TriggerMode TriggerMode { get; }

        public bool SlatsAvailable => ChannelStatus.OperatingMode == OperatingMode.BlindsMode;

        /// <summary>
        /// Target height for MoveToHeightPosition; the command reads it when it runs, so later
        /// edits take effect without rebuilding the command.
        /// </summary>
        public int DesiredPositionHeight
        {
            get => _desiredPositionHeight;
            set
            {
                _desiredPositionHeight = value;
                OnPropertyChanged(nameof(DesiredPositionHeight));
            }
        }

        public int DesiredPositionSlat
        {
            get => _desiredPositionSlat;
            set
            {
                _desiredPositionSlat = value;
                OnPropertyChanged(nameof(DesiredPositionSlat));
            }
        }

        /// <summary>
        /// Seeds _channelStatus directly rather than through the setter, so the computed properties
        /// have a status to read before the first update arrives.
        /// </summary>
        internal ControlViewModel(byte channel, ICommunicationController communicationController, IOperationCreator operationCreator, SupportedFeatures supportedFeatures)
        {
            TriggerMode = supportedFeatures.TriggerMode;
            _channelStatus = new ChannelStatus(channel);

            // The up, step-up and stop commands pass 0x00 as the second argument, and the down,
            // step-down and travel-detection commands pass 0x01; apart from that, the commands
            // differ only in the object index.
            MoveUp = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, 0x00, LanvazaOperation.Operation1, ObjectIndex.MoveUp), Priority.Normal, ExecutionMode.Once);
            });

            StepUp = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, 0x00, LanvazaOperation.Operation1, ObjectIndex.StepUp), Priority.Normal, ExecutionMode.Once);
            });

            Stop = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, 0x00, LanvazaOperation.Operation1, ObjectIndex.Stop), Priority.Normal, ExecutionMode.Once);
            });

            StepDown = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, 0x01, LanvazaOperation.Operation1, ObjectIndex.StepDown), Priority.Normal, ExecutionMode.Once);
            });

            MoveDown = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, 0x01, LanvazaOperation.Operation1, ObjectIndex.MoveDown), Priority.Normal, ExecutionMode.Once);
            });

            MoveToHeightPosition = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateSetHeightOperation(channel, DesiredPositionHeight), Priority.Normal, ExecutionMode.Once);
            });

            MoveToSlatPosition = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateSetSlatOperation(channel, DesiredPositionSlat), Priority.Normal, ExecutionMode.Once);
            });

            TriggerTravelDetection = new DelegateBasedCommand(() =>
            {
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, 0x01, LanvazaOperation.Operation1, ObjectIndex.StartReferenceDriveOrTravelTimeMeasurement), Priority.Normal, ExecutionMode.Once);
            });

            ToggleLimitedTravelRange = new DelegateBasedCommand(() =>
            {
                // Requests the opposite of the current state: when LimitedTravelRange reads
                // Critical (range active) it sends 0, otherwise 1; for example, an active range on
                // channel 2 schedules value 0 for channel 2.
                communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, LimitedTravelRange == Status.Critical ? (byte)0 : (byte)1, LanvazaOperation.Operation1, ObjectIndex.ToggleLimitedTravelRange), Priority.Normal, ExecutionMode.Once);
            });

        }
    }
}
