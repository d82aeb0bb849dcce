/*
 * Drives the selected channel's motor. Up, down and stop run the connection controller's Write
 * command with a command name. Height and slat moves build operations and queue them on the
 * communication controller at high priority and asynchronously. The constructor subscribes to
 * Write's can-execute changes, to channel selection changes, to every channel's Read property
 * changes and to ExecutingPropertyEvent, and Unload removes each of these subscriptions. Every
 * move sets MotorInMotionProcessed to 1, and that flag gates Stop.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Microsoft.Practices.Prism.Events;

using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

using lanleLor.Lanvaza.Communication;
using lanleLor.Lanvaza.Localization;
using lanleLor.Base.Logger;

namespace lanleLor.Lanvaza.ViewModels
{
    internal sealed partial class LanvazaViewModel : ViewModelBase
    {
        #region private data

        /// <summary>
        /// Placeholder text that the constructor puts into PositionSlat.
        /// </summary>
        private const string NotUsedValue = "-";
        /// <summary>
        /// The upper end at 0 and the lower end at 255 span the full byte range.
        /// </summary>
        private const int UpperEndPositionConst = 0;
        private const int LowerEndPositionConst = 255;
        private const string CallPresetPositionPropertyName = "CallPresetPosition";
        private const string CallScenePropertyName = "CallScene";
        private const string SceneNumberPropertyName = "SceneNumber";
        /// <summary>
        /// Builds the per-channel set-height and set-slat operations that the communication
        /// controller queues.
        /// </summary>
        private readonly OperationCreator _operationCreator = new OperationCreator();
        private readonly IConnectionController _connectionController;
        private readonly ICommunicationController _communicationController;

        private Visibility _ventilationFlapsControlsVisibility = Visibility.Collapsed;
        private Visibility _invertedOutputVisibility;
        private string _travelDetectionButtonText;
        private readonly IEventAggregator _eventAggregator;
        private bool _isBlockEnabled;
        private bool _isPositionsEnabled;
        private bool _isScenesEnabled;
        private bool _isLimitedTravelRangeEnabled;
        private string _positionSlat;
        private string _positionHeight;
        private byte _numberOfInputChannels;
        private int _desiredPositionHeight;
        private int _desiredPositionSlat;
        private readonly DataExtension _dataExtension;
        private readonly Logger _logger = Logger.GetLogger();

        #endregion // private data

        #region class construction

        public LanvazaViewModel(
            DataExtension dataExtension,
            IEventAggregator eventAggregator,
            TriggerMode triggerMode,
            IConnectionController connectionController,
            ICommunicationControllerService communicationControllerService)
        {
            // Only the controller instance is kept, not the service.
            _communicationController = communicationControllerService.ControllerInstance;

            // The label is chosen once, here. ReferenceMovement gets the reference text, and any
            // other trigger mode gets the travel-detection text.
            TravelDetectionButtonText = (triggerMode == TriggerMode.ReferenceMovement) ? LocalizableStrings.Messages["TriggerReferenceMovement"].ToString() : LocalizableStrings.Messages["TriggerTravelDetection"].ToString();
            _eventAggregator = eventAggregator;

            _dataExtension = dataExtension;

            // Write is cast to DelegateBasedCommand<string>. If the controller supplies any other
            // command type, the cast throws InvalidCastException.
            _connectionController = connectionController;
            ((DelegateBasedCommand<string>)_connectionController.Write).CanExecuteChanged += LanvazaViewModelCanExecuteChanged;
            _connectionController.SelectedChannelChanged += OnSelectedChannelChanged;

            // For every channel, clears the upper end position, lower end position and inverted
            // switch level to 0, then hooks its PropertyChanged. Every Read object must implement
            // INotifyPropertyChanged, or the cast throws.
            foreach (IData ext in dataExtension.DataExt)
            {
                ext.Read.UpperEndPosition = UpperEndPositionConst;
                ext.Read.LowerEndPosition = 0;
                ext.Read.InvertedSwitchLevel = 0;

                ((INotifyPropertyChanged)ext.Read).PropertyChanged += LanvazaViewModelPropertyChanged;
            }
            // ThreadOption.UIThread delivers the event on the UI thread, so the handler can update
            // bound properties directly.
            _eventAggregator.GetEvent<ExecutingPropertyEvent>().Subscribe(ConnectionWrapperWriteOperationExecuted, ThreadOption.UIThread);

            IsBlockEnabled = true;
            IsPositionsEnabled = true;
            IsScenesEnabled = true;

            PositionSlat = NotUsedValue;

            // The five commands follow Write's CanExecuteFlag only after Write raises
            // CanExecuteChanged.
            MoveToHeightPosition = new DelegateBasedCommand(MoveToHeightPositionMethod);
            MoveToSlatPosition = new DelegateBasedCommand(MoveToSlatPositionMethod);
            MoveUp = new DelegateBasedCommand(MoveUpMethod);
            Stop = new DelegateBasedCommand(StopMethod);
            MoveDown = new DelegateBasedCommand(MoveDownMethod);

            IsLimitedTravelRangeEnabled = true;
        }

        #endregion // class construction

        /// <summary>
        /// Undoes every subscription the constructor made. Without this, the event sources keep
        /// references to these handlers and go on calling them.
        /// </summary>
        public override void Unload()
        {
            _eventAggregator.GetEvent<ExecutingPropertyEvent>().Unsubscribe(ConnectionWrapperWriteOperationExecuted);

            ((DelegateBasedCommand<string>)_connectionController.Write).CanExecuteChanged -= LanvazaViewModelCanExecuteChanged;
            _connectionController.SelectedChannelChanged -= OnSelectedChannelChanged;

            foreach (IData ext in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)ext.Read).PropertyChanged -= LanvazaViewModelPropertyChanged;
            }

            base.Unload();
        }

        #region event handling

        /// <summary>
        /// Copies one flag to all five commands, so moving is possible exactly when Write can
        /// execute.
        /// </summary>
        private void LanvazaViewModelCanExecuteChanged(object sender, EventArgs e)
        {
            ((DelegateBasedCommand)MoveToHeightPosition).CanExecuteFlag = ((DelegateBasedCommand<string>)_connectionController.Write).CanExecuteFlag;
            ((DelegateBasedCommand)MoveToSlatPosition).CanExecuteFlag = ((DelegateBasedCommand<string>)_connectionController.Write).CanExecuteFlag;
            ((DelegateBasedCommand)MoveUp).CanExecuteFlag = ((DelegateBasedCommand<string>)_connectionController.Write).CanExecuteFlag;
            ((DelegateBasedCommand)Stop).CanExecuteFlag = ((DelegateBasedCommand<string>)_connectionController.Write).CanExecuteFlag;
            ((DelegateBasedCommand)MoveDown).CanExecuteFlag = ((DelegateBasedCommand<string>)_connectionController.Write).CanExecuteFlag;
        }

        /// <summary>
        /// Raising a change for Data makes bindings read the newly selected channel's data.
        /// </summary>
        private void OnSelectedChannelChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged(() => Data);
        }

        #endregion // event handling

        #region command handling

        private void MoveToHeightPositionMethod()
        {
            // Marks the motor as moving before the request, so a later Stop press is sent.
            _dataExtension.Data.Read.MotorInMotionProcessed = 1;
            // The channel and the desired height are read when the command runs. The operation is
            // only queued, so the method returns before the move happens.
            IOperation op = _operationCreator.CreateSetHeightOperation((byte)ConnectionWrapper.SelectedChannel, DesiredPositionHeight);
            _communicationController.Schedule(op, Priority.High, ExecutionMode.Asynchronous);
        }

        private void MoveToSlatPositionMethod()
        {
            // Same pattern as the height move, with the slat value.
            _dataExtension.Data.Read.MotorInMotionProcessed = 1;
            IOperation op = _operationCreator.CreateSetSlatOperation((byte)ConnectionWrapper.SelectedChannel, DesiredPositionSlat);
            _communicationController.Schedule(op, Priority.High, ExecutionMode.Asynchronous);
        }

        private void MoveUpMethod()
        {
            _dataExtension.Data.Read.MotorInMotionProcessed = 1;
            // Write takes the command name as its string argument.
            _connectionController.Write.Execute("MoveUp");
        }

        private void StopMethod()
        {
            // Stop is sent only while the flag is 1. A second press sends nothing, and a motor
            // moved by any other path is not stopped from here.
            if (_dataExtension.Data.Read.MotorInMotionProcessed == 1)
            {
                _dataExtension.Data.Read.MotorInMotionProcessed = 0;

                _connectionController.Write.Execute("Stop");
            }
        }

        private void MoveDownMethod()
        {
            // Sets the flag first, as the other moves do, so Stop stays available.
            _dataExtension.Data.Read.MotorInMotionProcessed = 1;
            _connectionController.Write.Execute("MoveDown");
        }

        #endregion // command handling
    }
}
