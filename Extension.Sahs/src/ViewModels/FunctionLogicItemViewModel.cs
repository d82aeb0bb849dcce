/*
 * Backs one AND, OR, XOR, gate or single-bit inverter entry in the logic tab, all tied to a single
 * logic channel. Its six commands write input A, input B or the invert input through the logic
 * service. Each write that succeeds updates a connection indicator, and each refused write shows
 * an informational message instead. SwitchToReadWriteEvent turns the item and every command off or
 * on. SahLogicUpdated refreshes the invert indicator from the shared logic model.
 * InitializeStates, called by the tab on selection changes, picks which bit controls are visible
 * and asks the service for the current result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.ViewModels
{
    public sealed class FunctionLogicItemViewModel : LogicItemViewModel
    {
        private readonly ISahLogicService _sahLogicService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly Communication.Model.SahLogic _sahLogic;
        /// <summary>
        /// Channel addressed by every service call. The tab derives it from the item slot through
        /// device.GetSahLogicChannelIndex.
        /// </summary>
        private ushort _channelIndex;
        private readonly ISahParameterServices _parameterServices;
        public string _logicFunctionSymbol;
        public Visibility _bit1InvertVisibility;
        public Visibility _bit2Visibility;
        public Visibility _invertLogicVisibility;
        private Status _connectionAStatus;
        private Status _connectionBStatus;

        public ICommand InputA1Command { get; }
        public ICommand InputA0Command { get; }
        public ICommand InputB1Command { get; }
        public ICommand InputB0Command { get; }
        public ICommand InputInvert1Command { get; }
        public ICommand InputInvert0Command { get; }

        /// <summary>
        /// Subscribes to the aggregator event and to the model's update event, so those sources
        /// keep a reference to this instance from here on.
        /// </summary>
        public FunctionLogicItemViewModel(SasDevice device, Communication.Model.SahLogic sahLogic, ushort channelIndex,
            ISahParameterServices parameterServices, IEventAggregator eventAggregator,
            IMessageBoxService messageBoxService, LogicType logicType, byte logicItemNumber)
            : base(device, logicType, logicItemNumber)
        {
            _sahLogic = sahLogic;
            _channelIndex = channelIndex;
            _parameterServices = parameterServices;
            _sahLogicService = parameterServices.GetService<ISahLogicService>();
            _messageBoxService = messageBoxService;
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);

            _sahLogic.SahLogicUpdated += SahLogic_SahLogicUpdated;

            LogicFunctionSymbol = logicType.GetSymbol();
            // Starts collapsed and changes only when SahLogicUpdated arrives with the invert
            // result loaded.
            InvertLogicVisibility = Visibility.Collapsed;
            InputA1Command = new DelegateBasedCommand(InputA1);
            InputA0Command = new DelegateBasedCommand(InputA0);
            InputB1Command = new DelegateBasedCommand(InputB1);
            InputB0Command = new DelegateBasedCommand(InputB0);
            InputInvert1Command = new DelegateBasedCommand(InputInvert1);
            InputInvert0Command = new DelegateBasedCommand(InputInvert0);
        }

        /// <summary>
        /// Sender and flag are ignored, and the model is re-read as a whole. A failure is logged as
        /// a warning so it does not reach whatever raised the event.
        /// </summary>
        private void SahLogic_SahLogicUpdated(object sender, bool e)
        {
            try
            {
                Initialize(_sahLogic);
            }
            catch (Exception ex)
            {
                Logger.GetLogger()
                    .LogWarning(
                        $"Error while initializing states for threshold channel {_channelIndex}. {ex.Message}");
            }
        }

        /// <summary>
        /// A true payload disables the item and all six commands, and false enables them again.
        /// Each CanExecuteFlag copies IsEnabled, and the casts hold because the constructor creates
        /// every command as a DelegateBasedCommand.
        /// </summary>
        private void OnSwitchToReadWriteEvent(bool e)
        {
            IsEnabled = !e;
            ((DelegateBasedCommand)InputA1Command).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)InputA0Command).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)InputB1Command).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)InputB0Command).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)InputInvert1Command).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)InputInvert0Command).CanExecuteFlag = IsEnabled;
        }

        /// <summary>
        /// The flag is not read here. The tab calls this with true on selection and with false on
        /// deselection, so both calls re-query the status.
        /// </summary>
        public override void InitializeStates(bool initialize)
        {
            // An incomplete parameter set only triggers a background read for this channel. The
            // status query below still runs straight away.
            if (!_sahLogicService.HasAllParameters(_channelIndex))
            {
                _parameterServices.ForceBackgroundReadingForChannel(_channelIndex);
            }

            // Exactly one of the two visibilities is Visible. Bit1Inverter shows the inverter
            // control and hides the second bit, and every other type does the reverse.
            Bit1InvertVisibility = LogicType == LogicType.Bit1Inverter ? Visibility.Visible : Visibility.Collapsed;
            Bit2Visibility = Bit1InvertVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;

            try
            {
                if (LogicType == LogicType.Bit1Inverter)
                {
                    // Only the last element of the returned array counts. For example, {0, 1}
                    // gives Green and {1, 0} gives Clear. Null data yields a null status, which is
                    // not 1, so the result is Clear. Last needs a non-empty array.
                    _sahLogicService.GetLogicInvertStatus(_channelIndex, data =>
                    {
                        var logicStatus = data?.Last();
                        Result = logicStatus == 1 ? Status.Green : Status.Clear;
                    });
                }
                else
                {
                    // Same decoding as the inverter branch, but based on the general logic status
                    // instead of the invert status.
                    _sahLogicService.GetLogicStatus(_channelIndex, data =>
                    {
                        var logicStatus = data?.Last();
                        Result = logicStatus == 1 ? Status.Green : Status.Clear;
                    });
                }
            }
            catch (Exception ex)
            {
                // This catches only exceptions raised while the service call runs inside the try.
                // A callback invoked later is outside this handler.
                Logger.GetLogger()
                    .LogWarning($"Error while initializing states for logic channel {_channelIndex}. {ex.Message}");
            }
        }

        /// <summary>
        /// When the invert result is not loaded yet, the previous visibility is kept unchanged.
        /// </summary>
        private void Initialize(Communication.Model.SahLogic sahLogic)
        {
            if (sahLogic.IsInvertResultLoaded)
            {
                InvertLogicVisibility = sahLogic.IsInverResult ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string LogicFunctionSymbol
        {
            get => _logicFunctionSymbol;
            private set
            {
                _logicFunctionSymbol = value;
                OnPropertyChanged(nameof(LogicFunctionSymbol));
            }
        }

        public Visibility Bit1InvertVisibility
        {
            get => _bit1InvertVisibility;
            private set
            {
                _bit1InvertVisibility = value;
                OnPropertyChanged(nameof(Bit1InvertVisibility));
            }
        }

        public Visibility Bit2Visibility
        {
            get => _bit2Visibility;
            private set
            {
                _bit2Visibility = value;
                OnPropertyChanged(nameof(Bit2Visibility));
            }
        }

        public Visibility InvertLogicVisibility
        {
            get => _invertLogicVisibility;
            private set
            {
                _invertLogicVisibility = value;
                OnPropertyChanged(nameof(InvertLogicVisibility));
            }
        }

        public Status ConnectionAStatus
        {
            get => _connectionAStatus;
            set
            {
                _connectionAStatus = value;
                OnPropertyChanged(nameof(ConnectionAStatus));
            }
        }

        public Status ConnectionBStatus
        {
            get => _connectionBStatus;
            set
            {
                _connectionBStatus = value;
                OnPropertyChanged(nameof(ConnectionBStatus));
            }
        }

        /// <summary>
        /// Every input command follows the same pattern: write, then update the indicator only when
        /// the service returns true, else leave it and show the message. A1 sets ConnectionAStatus
        /// to Green.
        /// </summary>
        private void InputA1()
        {
            bool isEnabled = _sahLogicService.SetInputA(_channelIndex, true);
            if (isEnabled)
                ConnectionAStatus = Status.Green;
            ShowMessageBox(isEnabled);
        }

        /// <summary>
        /// A write of false clears the A indicator once the service accepts it.
        /// </summary>
        private void InputA0()
        {
            bool isEnabled = _sahLogicService.SetInputA(_channelIndex, false);
            if (isEnabled)
                ConnectionAStatus = Status.Clear;
            ShowMessageBox(isEnabled);
        }

        /// <summary>
        /// Same pattern as A1, for input B and ConnectionBStatus.
        /// </summary>
        private void InputB1()
        {
            bool isEnabled = _sahLogicService.SetInputB(_channelIndex, true);
            if (isEnabled)
                ConnectionBStatus = Status.Green;
            ShowMessageBox(isEnabled);
        }

        private void InputB0()
        {
            bool isEnabled = _sahLogicService.SetInputB(_channelIndex, false);
            if (isEnabled)
                ConnectionBStatus = Status.Clear;
            ShowMessageBox(isEnabled);
        }

        /// <summary>
        /// The invert input's state is reported on ConnectionAStatus, the same indicator the A
        /// commands use.
        /// </summary>
        private void InputInvert1()
        {
            bool isEnabled = _sahLogicService.SetInputInvert(_channelIndex, true);
            if (isEnabled)
                ConnectionAStatus = Status.Green;
            ShowMessageBox(isEnabled);
        }

        private void InputInvert0()
        {
            bool isEnabled = _sahLogicService.SetInputInvert(_channelIndex, false);
            if (isEnabled)
                ConnectionAStatus = Status.Clear;
            ShowMessageBox(isEnabled);
        }

        /// <summary>
        /// The service's bool return is treated as whether the write was enabled. False pops up the
        /// message looked up under the NotEnabledInEts key, with an empty title.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        /// <summary>
        /// Called by the tab on RevokeEvent. It clears only the two connection indicators and
        /// leaves Result and the visibilities as they are.
        /// </summary>
        public void Reset()
        {
            ConnectionAStatus = Status.Clear;
            ConnectionBStatus = Status.Clear;
        }
    }
}
