/*
 * Each manual command calls ISwitchingService for this output's channel. A false result from the
 * service means the feature is not enabled in ETS and leads to an information message. OnEnter
 * reads the switching status, operation status and load shedding stage through callbacks that
 * leave a value unchanged when the answer is empty. The SwitchToReadWriteEvent subscription
 * enables or disables all twelve commands and the child scenes view model together.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.Model.Shutter;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.ViewModels
{
    /// <summary>
    /// The ViewModel responsible for the switching output tab: the output's switching status, its
    /// manual commands (on/off, forced operation, block, blinking, staircase lighting, time
    /// function, load shedding) and its scenes.
    /// </summary>
    public class SwitchingOutputTab : OutputTabBase
    {
        #region Variables

        private readonly ISwitchingService _switchingService;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// This is the device's channel for this output, looked up once and then used in every
        /// service call.
        /// </summary>
        private readonly ushort _channelIndex;

        private Status _switchingStatus;
        private Status _statusOfOperation;
        private string _loadSheddingStage;
        private bool _isNotReadOnlyMode;

        #endregion

        public SwitchingOutputTab(SasDevice device, byte outputIndex, OutputConfiguration outputConfignration, ISahParameterServices parameterServices, IEventAggregator eventAggregator, IMessageBoxService messageBoxService)
            : base(device, outputIndex, outputConfignration)
        {
            _switchingService = parameterServices.GetService<ISwitchingService>();
            _messageBoxService = messageBoxService;
            _channelIndex = device.GetSwitchShutterChannelIndex(outputIndex);

            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);

            SwitchOnCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.SetSwitchingStatus(_channelIndex, true)));
            SwitchOffCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.SetSwitchingStatus(_channelIndex, false)));
            ForcedOperationOnCommand = new DelegateBasedCommand(() => SetForcedOperation(true));
            ForcedOperationOffCommand = new DelegateBasedCommand(() => SetForcedOperation(false));
            BlockCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.SetBlock(_channelIndex, true)));
            UnblockCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.SetBlock(_channelIndex, false)));
            BlinkingOnCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.ToggleBlinking(_channelIndex, true)));
            BlinkingOffCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.ToggleBlinking(_channelIndex, false)));
            StaircaseLightingOnCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.SetStaircaseLighting(_channelIndex, true)));
            StaircasePermamentOnCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.SetStaircaseLightingPermamentOn(_channelIndex, true)));
            // DisableTimeFunction takes true to disable, so the enable command below passes false.
            DisableTimeFunctionCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.DisableTimeFunction(_channelIndex, true)));
            EnableTimeFunctionCommand = new DelegateBasedCommand(() => ShowMessageBox(_switchingService.DisableTimeFunction(_channelIndex, false)));

            Caption = $"{'A'.Offset(outputIndex)} - {LocalizableStrings.Messages["SwitchActuator"]}";

            SwitchingScenesViewModel = new ScenesViewModel(_channelIndex, LocalizableStrings.Messages["AssignedValue"].ToString(), parameterServices, messageBoxService, true);
        }

        #region Properties

        public ICommand SwitchOnCommand { get; }

        public ICommand SwitchOffCommand { get; }

        public ICommand ForcedOperationOnCommand { get; }

        public ICommand ForcedOperationOffCommand { get; }

        public ICommand BlockCommand { get; }

        public ICommand UnblockCommand { get; }

        public ICommand BlinkingOnCommand { get; }

        public ICommand BlinkingOffCommand { get; }

        public ICommand StaircaseLightingOnCommand { get; }

        public ICommand StaircasePermamentOnCommand { get; }

        public ICommand DisableTimeFunctionCommand { get; }

        public ICommand EnableTimeFunctionCommand { get; }

        public ScenesViewModel SwitchingScenesViewModel { get; }

        public Status SwitchingStatus
        {
            get => _switchingStatus;
            private set
            {
                _switchingStatus = value;
                OnPropertyChanged(nameof(SwitchingStatus));
            }
        }

        public Status StatusOfOperation
        {
            get => _statusOfOperation;
            private set
            {
                _statusOfOperation = value;
                OnPropertyChanged(nameof(StatusOfOperation));
            }
        }

        public string LoadSheddingStage
        {
            get => _loadSheddingStage;
            private set
            {
                _loadSheddingStage = value;
                OnPropertyChanged(nameof(LoadSheddingStage));
            }
        }

        public bool IsNotReadOnlyMode
        {
            get => _isNotReadOnlyMode;
            private set
            {
                _isNotReadOnlyMode = value;
                OnPropertyChanged(nameof(IsNotReadOnlyMode));
            }
        }

        #endregion

        /// <summary>
        /// Method called when the tab is selected.
        /// </summary>
        public override void OnEnter()
        {
            // Revoke menu handling and cyclical telegram clearing run both on entering and on
            // leaving the tab, so each tab starts from a cleared state.
            base.OnEnter();

            Device.AddRevokeMenu();
            Device.ClearCyclicalTelegrams();

            SwitchingScenesViewModel.Initialize();

            // Only the last byte of the answer counts: 1 shows green and anything else shows gray.
            // A null or empty answer keeps the previous status.
            _switchingService.GetSwitchingStatus(_channelIndex, data =>
            {
                if (data != null && data.Any())
                    SwitchingStatus = data.Last() == 1 ? Status.Green : Status.Gray;
            });
            // Here 0 shows green and any other value shows red.
            _switchingService.GetStatusOfOperation(_channelIndex, data =>
            {
                if (data != null && data.Any())
                    StatusOfOperation = data.Last() == 0 ? Status.Green : Status.Red;
            });
            // The last byte is shown as decimal text, so 3 becomes "3".
            _switchingService.GetLoadSheddingStage(_channelIndex, data =>
            {
                if (data != null && data.Any())
                    LoadSheddingStage = data.Last().ToString();
            });
            // This runs after Initialize, which has set up the scenes whose positions it updates.
            SwitchingScenesViewModel.UpdateScenePositions();

            // Passing !IsEnabled keeps the current mode but applies it again to every command and
            // to the scenes view model.
            OnSwitchToReadWriteEvent(!IsEnabled);
            Device.DisplayHelp(HelpPage.SwitchActuator);
        }

        /// <summary>
        /// Method called when the tab is closed.
        /// </summary>
        public override void OnLeave()
        {
            base.OnLeave();

            Device.RemoveRevokeMenu();
            Device.ClearCyclicalTelegrams();
        }

        /// <summary>
        /// 1-bit forced operation sets the object, 2-bit forced operation forces the output on
        /// (bits 1 and 1) or releases it (bits 0 and 0), as the ETS parameter chooses.
        /// </summary>
        private void SetForcedOperation(bool forced)
        {
            // The mode is read from the channel parameters on each press, so a changed ETS
            // parameter takes effect without reopening the tab.
            var mode = _switchingService.GetSwitchingChannelParameters(_channelIndex).EnableForcedOperation;
            // Any mode other than Activated2Bit takes the 1-bit path. The mode is passed along in
            // both cases, and a false result leads to the information message.
            var isEnabled = mode == ForcedOperationMode.Activated2Bit
                ? _switchingService.Set2BitForcedOperation(_channelIndex, forced, forced, mode)
                : _switchingService.Set1BitForcedOperation(_channelIndex, forced, mode);
            ShowMessageBox(isEnabled);
        }

        private void OnSwitchToReadWriteEvent(bool isReadOnly)
        {
            IsEnabled = !isReadOnly;
            // This list must name all twelve commands; a command added to the tab but not listed
            // here would ignore the read-write mode.
            foreach (var command in new[] { SwitchOnCommand, SwitchOffCommand, ForcedOperationOnCommand, ForcedOperationOffCommand, BlockCommand, UnblockCommand,
                         BlinkingOnCommand, BlinkingOffCommand, StaircaseLightingOnCommand, StaircasePermamentOnCommand, DisableTimeFunctionCommand, EnableTimeFunctionCommand })
                ((DelegateBasedCommand)command).CanExecuteFlag = IsEnabled;

            // The null-conditional operator covers a call made before the scenes view model has
            // been assigned in the constructor.
            SwitchingScenesViewModel?.SetReadWriteMode(IsEnabled);
            IsNotReadOnlyMode = IsEnabled;
        }

        private void ShowMessageBox(bool isEnabled)
        {
            // A true result is silent; only a false one shows the "not enabled in ETS" message.
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }
    }
}
