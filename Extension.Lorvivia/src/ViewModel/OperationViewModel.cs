/*
 * Drives an air-conditioner operation tab. Each button command packs one change into a partial
 * Model.Status, or a device-service or scene request, and schedules it through the communication
 * controller. Status changes go at high priority; device services and scenes go at low priority.
 * Initialize turns two byte dictionaries into enabled flags, supported fan stages and modes, and
 * temperature bounds. It must run before any fan-speed command or status reply, because
 * _fanMapping and _supportedModesMapper are assigned only there. Device replies come in through
 * HandleResponse, which updates the forced-operation and window-contact flags that lock scenes,
 * and a timer can send alternating temperatures for a fixed number of ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Extension.Lorvivia.Communication;
using Extension.Lorvivia.Interfaces;
using Extension.Lorvivia.Localization;
using Extension.Lorvivia.Model;
using Extension.Lorvivia.Model.Services;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using lanleLor.GUI.ViewModels;
using Status = lanleLor.Base.Status;

namespace Extension.Lorvivia.ViewModel
{
    public class OperationViewModel : LorviviaExtensionTabViewModel, IResponseDispatcher
    {
        /// <summary>
        /// Tick count after which the cyclic sender stops itself. With the 4000 ms timer period, 30
        /// ticks take about two minutes, and one status is sent per tick.
        /// </summary>
        public const int NumberOfIterations = 30;
        private readonly lanleLor.Base.Interfaces.ICommunicationController _communicationController;
        private readonly lanleLor.Base.Interfaces.IMessageBoxService _messageBoxService;
        /// <summary>
        /// Builds the request objects that are handed to the communication controller, one per
        /// scheduled operation.
        /// </summary>
        private readonly RequestsProvider _requestsProvider = new RequestsProvider();
        /// <summary>
        /// Assigned only in Initialize. The fan-speed commands and HandleReadStatusFunction
        /// dereference it, so they depend on Initialize having run.
        /// </summary>
        private FanMapping _fanMapping;
        /// <summary>
        /// Assigned only in Initialize, from the first byte of the NumberOfOperatingModes reply.
        /// Status decoding queries it for every mode.
        /// </summary>
        private SupportedModesMapper _supportedModesMapper;
        private string _minTemp;
        private string _maxTemp;
        private string _debugMinMaxTempInfo;
        private string _cyclicSendButtonContent;
        private string _cyclicTemperatureSendInformation;
        /// <summary>
        /// The FromDb pair comes from the TempMin and TempMax replies. The InEts pair comes from
        /// bytes 1 and 2 of the GetTempLimit reply. Which pair bounds the temperature editor
        /// depends on _tempLimitIsEnabledInEts and the latest GetTempLimitState reply.
        /// </summary>
        private int _minTempFromDb;
        private int _maxTempFromDb;
        private int _minTempInEts;
        private int _maxTempInEts;
        private Status _tempLimitStatus;
        private Status _delaySwitchOffEnabled;
        private string _fanStageControlMode = "-";
        private Visibility _delaySwitchOffVisibility = Visibility.Collapsed;
        private Visibility _tempLimitVisibility = Visibility.Collapsed;
        private Visibility _priorityOneLockVisibility = Visibility.Collapsed;
        private Visibility _priorityTwoLockVisibility = Visibility.Collapsed;
        private bool _scenesAreEnabled;
        private bool _cyclicSendIsRunning;
        /// <summary>
        /// Counts timer ticks since the last start. StopCyclicSending resets it to 0.
        /// </summary>
        private int _numberOfCyclicTemperatureIterations;
        /// <summary>
        /// Scene numbers are kept within 1..64 by the SelectedScene setter, so the default must
        /// also lie in that range.
        /// </summary>
        private byte _selectedScene = 1;
        /// <summary>
        /// Both lock flags are written only by the Set...Status handlers, which then call
        /// GenericPriorityUpdate so that the bound computed properties refresh.
        /// </summary>
        private bool _forcedOperationIsActive;
        private bool _windowContactIsActive;
        private bool _tempLimitIsEnabledInEts;
        /// <summary>
        /// Non-null only while cyclic sending runs. StopCyclicSending takes it out atomically, so
        /// the timer is disposed at most once.
        /// </summary>
        private Timer _cyclicTemperatureSenderTimer;

        /// <summary>
        /// The priority-1 lock follows forced operation alone.
        /// </summary>
        public bool ShouldLockOperationsWithPriorityLowerThan1 => _forcedOperationIsActive;
        /// <summary>
        /// The priority-2 lock is wider: either forced operation or an active window contact sets
        /// it. For example, with the window contact on and forced operation off, only this lock is
        /// true.
        /// </summary>
        public bool ShouldLockOperationsWithPriorityLowerThan2 => _forcedOperationIsActive || _windowContactIsActive;

        /// <summary>
        /// Tick counter whose setter also rebuilds the progress text. Because the text is rebuilt
        /// on every write, resetting the counter to 0 produces a fresh text that must be cleared
        /// afterwards.
        /// </summary>
        public int NumberOfCyclicTemperatureIterations
        {
            get => _numberOfCyclicTemperatureIterations;
            private set
            {
                _numberOfCyclicTemperatureIterations = value;
                // The localized format receives the new count, the limit of 30 and the temperature
                // for that count. After the first tick, for example, count 1 is odd, so the text
                // shows 1 of 30 at 22.
                CyclicTemperatureSendInformation = string.Format(
                    LocalizableStrings.Messages["CyclicTemperatureSendInformation"].ToString(),
                    _numberOfCyclicTemperatureIterations,
                    NumberOfIterations,
                    GetCyclicTemperature());
            }
        }

        public string CyclicTemperatureSendInformation
        {
            get => _cyclicTemperatureSendInformation;
            private set
            {
                _cyclicTemperatureSendInformation = value;
                OnPropertyChanged(nameof(CyclicTemperatureSendInformation));
            }
        }

        public Status DelaySwitchOffEnabledStatus
        {
            get => _delaySwitchOffEnabled;
            private set
            {
                _delaySwitchOffEnabled = value;
                OnPropertyChanged(nameof(DelaySwitchOffEnabledStatus));
            }
        }

        public string CyclicSendButtonContent
        {
            get => _cyclicSendButtonContent;
            private set
            {
                _cyclicSendButtonContent = value;
                OnPropertyChanged(nameof(CyclicSendButtonContent));
            }
        }

        public ICommand RecallScene { get; }

        public ICommand TeachScene { get; }

        public ICommand ToggleCyclicSend { get; }

        public Visibility DelaySwitchOffVisibility
        {
            get => _delaySwitchOffVisibility;
            private set
            {
                _delaySwitchOffVisibility = value;
                OnPropertyChanged(nameof(DelaySwitchOffVisibility));
            }
        }

        /// <summary>
        /// Writing this property also copies the same value into PriorityTwoLockVisibility. For
        /// that reason GenericPriorityUpdate sets priority two only after priority one.
        /// </summary>
        public Visibility PriorityOneLockVisibility
        {
            get => _priorityOneLockVisibility;
            private set
            {
                _priorityOneLockVisibility = value;
                PriorityTwoLockVisibility = value;
                OnPropertyChanged(nameof(PriorityOneLockVisibility));
            }
        }

        public Visibility PriorityTwoLockVisibility
        {
            get => _priorityTwoLockVisibility;
            private set
            {
                _priorityTwoLockVisibility = value;
                OnPropertyChanged(nameof(PriorityTwoLockVisibility));
            }
        }

        public string FanStageControlMode
        {
            get => _fanStageControlMode;
            private set
            {
                _fanStageControlMode = value;
                OnPropertyChanged(nameof(FanStageControlMode));
            }
        }

        public byte SelectedScene
        {
            get => _selectedScene;
            // Values outside 1..64 are ignored with no change notification. For example, 0 or 65
            // leaves the previous scene in place.
            set
            {
                if (value < 1 || value > 64)
                    return;

                _selectedScene = value;
                OnPropertyChanged(nameof(SelectedScene));
            }
        }

        public bool ScenesAreEnabled
        {
            // The effective value combines the configured flag with both locks. If scenes are
            // configured but the window contact is active, this returns false. Since the lock
            // fields change without going through this setter, GenericPriorityUpdate raises the
            // notification for it.
            get => _scenesAreEnabled &&
                   !ShouldLockOperationsWithPriorityLowerThan1 &&
                   !ShouldLockOperationsWithPriorityLowerThan2;
            private set
            {
                _scenesAreEnabled = value;
                OnPropertyChanged(nameof(ScenesAreEnabled));
            }
        }

        public Visibility TemperatureLimitsVisibility
        {
            get => _tempLimitVisibility;
            private set
            {
                _tempLimitVisibility = value;
                OnPropertyChanged(nameof(TemperatureLimitsVisibility));
            }
        }

        public Status TemperatureLimitStatus
        {
            get => _tempLimitStatus;
            private set
            {
                _tempLimitStatus = value;
                OnPropertyChanged(nameof(TemperatureLimitStatus));
            }
        }

        public string MinTemp
        {
            get => _minTemp;
            private set
            {
                _minTemp = value;
                OnPropertyChanged(nameof(MinTemp));
            }
        }

        public string MaxTemp
        {
            get => _maxTemp;
            private set
            {
                _maxTemp = value;
                OnPropertyChanged(nameof(MaxTemp));
            }
        }

        public string DebugMinMaxTempInformation
        {
            get => _debugMinMaxTempInfo;
            private set
            {
                _debugMinMaxTempInfo = value;
                OnPropertyChanged(nameof(DebugMinMaxTempInformation));
            }
        }

        /// <summary>
        /// Temperature editor. The 0..40 range set in the constructor is replaced by
        /// ConfigureTempLimits, or by a GetTempLimitState reply, once those run.
        /// </summary>
        public EditableIntOutputViewModel TemperatureViewModel { get; }

        public ButtonMetadata SwitchButtonMetadata { get; }
        public ButtonMetadata AutomaticButtonMetadata { get; }
        public ButtonMetadata HeatingButtonMetadata { get; }
        public ButtonMetadata CoolingButtonMetadata { get; }
        public ButtonMetadata FanButtonMetadata { get; }
        public ButtonMetadata DryButtonMetadata { get; }

        public ButtonMetadata AutomaticSpeedButtonMetadata { get; }
        public ButtonMetadata MinSpeedButtonMetadata { get; }
        public ButtonMetadata MedSpeedButtonMetadata { get; }
        public ButtonMetadata MaxSpeedButtonMetadata { get; }

        public ButtonMetadata HorizontalSwingButtonMetadata { get; }
        public ButtonMetadata VerticalSwingButtonMetadata { get; }
        public ButtonMetadata SilentModeButtonMetadata { get; }
        public ButtonMetadata ForcedOperationButtonMetadata { get; }
        public ButtonMetadata WindowContactButtonMetadata { get; }
        public ButtonMetadata PresenceDetectionButtonMetadata { get; }

        public OperationViewModel(lanleLor.Base.Interfaces.ICommunicationController communicationController,
                                     lanleLor.Base.Interfaces.IMessageBoxService messageBoxService,
                                     lanleLor.Base.Interfaces.IHelpDisplayer helpDisplayer) : base(helpDisplayer)
        {
            // Sets the caption and start label, then builds every command. All commands only
            // schedule requests; button state changes only when replies come back through
            // HandleResponse.
            _communicationController = communicationController;
            _messageBoxService = messageBoxService;
            Caption = LocalizableStrings.Messages["Operation"].ToString();

            CyclicSendButtonContent = LocalizableStrings.Messages["Start"].ToString();
            Priority = 1;
            // Each mode, swing, silent and power command sends a Model.Status with just one field
            // assigned. The rest of the object keeps its default values.
            SwitchButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<bool>(status =>
            {
                SendStatus(new Model.Status { PowerStatus = status });
            }));

            AutomaticButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<OperationMode>(om =>
            {
                SendStatus(new Model.Status { OperationMode = om });
            }));

            HeatingButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<OperationMode>(om =>
            {
                SendStatus(new Model.Status { OperationMode = om });
            }));

            CoolingButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<OperationMode>(om =>
            {
                SendStatus(new Model.Status { OperationMode = om });
            }));

            FanButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<OperationMode>(om =>
            {
                SendStatus(new Model.Status { OperationMode = om });
            }));

            DryButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<OperationMode>(om =>
            {
                SendStatus(new Model.Status { OperationMode = om });
            }));

            // The fan-speed commands ignore their argument fs. Each one sends the raw value that
            // _fanMapping gives for its own fixed stage, so pressing one before Initialize would
            // dereference a null mapping.
            AutomaticSpeedButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<FanStage>(fs =>
            {
                SendStatus(new Model.Status { FanStage = _fanMapping.GetRawValueForStage(FanStage.Automatic) });
            }));

            MinSpeedButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<FanStage>(fs =>
            {
                SendStatus(new Model.Status { FanStage = _fanMapping.GetRawValueForStage(Model.FanStage.Min) });
            }));

            MedSpeedButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<FanStage>(fs =>
            {
                SendStatus(new Model.Status { FanStage = _fanMapping.GetRawValueForStage(Model.FanStage.Med) });
            }));

            MaxSpeedButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<FanStage>(fs =>
            {
                SendStatus(new Model.Status { FanStage = _fanMapping.GetRawValueForStage(Model.FanStage.Max) });
            }));

            HorizontalSwingButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<bool>(b =>
            {
                SendStatus(new Model.Status { SwingHorizontal = b });
            }));

            VerticalSwingButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<bool>(b =>
            {
                SendStatus(new Model.Status { SwingVertical = b });
            }));

            SilentModeButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<bool>(b =>
            {
                SendStatus(new Model.Status { SilentMode = b });
            }));

            ForcedOperationButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<bool>(b =>
            {
                // The bool chooses between the activate and deactivate device services. The
                // button's IsSet is not changed here; it follows the state the device reports
                // back.
                DeviceService service = b ? DeviceService.ActivateForceOperation : DeviceService.DeactivateForceOperation;
                _communicationController.Schedule(new[] { _requestsProvider.ExecuteDeviceService(service) }, lanleLor.Base.Priority.Low);
            }));

            WindowContactButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<bool>(b =>
            {
                DeviceService service = b ? DeviceService.ActivateWindowContact : DeviceService.DeactivateWindowContact;
                _communicationController.Schedule(new[] { _requestsProvider.ExecuteDeviceService(service) }, lanleLor.Base.Priority.Low);
            }));

            PresenceDetectionButtonMetadata = new ButtonMetadata(new DelegateBasedCommand<bool>(b =>
            {
                DeviceService service = b ? DeviceService.ActivatePresenceDetection : DeviceService.DeactivatePresenceDetection;
                _communicationController.Schedule(new[] { _requestsProvider.ExecuteDeviceService(service) }, lanleLor.Base.Priority.Low);
            }));

            // The written int is cast to byte, so the editor's range keeps it within one byte. For
            // example, 23 is sent as 23, while 300 would wrap to 44.
            TemperatureViewModel = new EditableIntOutputViewModel(new EditableOutputParams<int>
            {
                RefreshType = Refreshtype.Manual,
                Range = new MinMax<int>(0, 40),
                ResetValue = () => { return; },
                WriteValue = (int temp) => {SendStatus(new Model.Status { Temperature = (byte)temp });},
                Unit = "°C"
            })
            {
                Caption = string.Empty
            };
            // The reset button is hidden because ResetValue does nothing.
            TemperatureViewModel.ValueViewModel.ResetButtonVisibility = Visibility.Collapsed;
            TemperatureViewModel.ValueViewModel.DisableRefreshingUntilResetValue = false;

            // Both scene commands read SelectedScene when they run, not when they are built.
            TeachScene = new DelegateBasedCommand(() =>
            {
                ExecuteSceneOperation(SelectedScene, FunctionService.TeachScene);
            });

            RecallScene = new DelegateBasedCommand(() =>
            {
                ExecuteSceneOperation(SelectedScene, FunctionService.TriggerScene);
            });

            ToggleCyclicSend = new DelegateBasedCommand(() =>
            {
                // One command serves as both start and stop. The _cyclicSendIsRunning flag decides
                // which action runs, and the button label is swapped to match.
                if (_cyclicSendIsRunning)
                {
                    StopCyclicSending();
                }
                else
                {
                    StartCyclicSending();
                }
            });
        }

        /// <summary>
        /// Marks sending as running, then starts a System.Threading.Timer with due time 0 and
        /// period 4000 ms. The first tick therefore fires at once on a thread-pool thread.
        /// </summary>
        private void StartCyclicSending()
        {
            _cyclicSendIsRunning = true;
            _cyclicTemperatureSenderTimer = new Timer((o) =>
            {
                // Increments before sending, so each tick sends the temperature for the new count.
                // Tick 1 sends 22, tick 2 sends 21, and so on; tick 30 sends 21 and then stops the
                // timer, for 30 sends in total.
                NumberOfCyclicTemperatureIterations++;
                SendStatus(new Model.Status { Temperature = (byte)GetCyclicTemperature() });

                // The exact comparison relies on the counter rising by one per tick from 0.
                // StopCyclicSending resets it, so each start runs a full 30 ticks.
                if (NumberOfCyclicTemperatureIterations == NumberOfIterations)
                {
                    StopCyclicSending();
                }

            }, null, 0, 4000);
            CyclicSendButtonContent = LocalizableStrings.Messages["Stop"].ToString();
        }

        /// <summary>
        /// Chosen by parity. Even counts, including 0, give 21 and odd counts give 22, so
        /// consecutive sends alternate.
        /// </summary>
        private int GetCyclicTemperature()
        {
            if (NumberOfCyclicTemperatureIterations % 2 == 0)
                return 21;

            return 22;
        }

        private void StopCyclicSending()
        {
            // Exchange hands the timer to exactly one caller. A second call, such as the Stop
            // button racing the 30th tick, gets null and returns without resetting anything twice.
            var timer = Interlocked.Exchange(ref _cyclicTemperatureSenderTimer, null);
            if (timer == null)
                return;
            timer.Dispose();
            // Order matters here. Writing 0 through the counter's setter refills the progress
            // text, so the text must be cleared after the reset, not before.
            NumberOfCyclicTemperatureIterations = 0;
            CyclicTemperatureSendInformation = string.Empty;
            _cyclicSendIsRunning = false;
            CyclicSendButtonContent = LocalizableStrings.Messages["Start"].ToString();
        }

        /// <summary>
        /// Requires exactly two FanMapping bytes, otherwise it throws with the localized
        /// connection-problem message. Initialize therefore aborts before any mapper or button
        /// state is assigned.
        /// </summary>
        private void VerifyFanMappingData(Dictionary<DeviceService, IEnumerable<byte>> etsConfiguration,
                                          Dictionary<DbService, IEnumerable<byte>> deviceConfiguration)
        {
            if (deviceConfiguration[DbService.FanMapping].Count() != 2)
            {
                throw new Exception(string.Format(
                    LocalizableStrings.Messages["ConnectionProblem"].ToString()));
            }
        }

        public void Initialize(Dictionary<DeviceService, IEnumerable<byte>> etsConfiguration,
                               Dictionary<DbService, IEnumerable<byte>> deviceConfiguration)
        {
            // Verification comes first, so FanMapping is only built from two bytes. Both mappers
            // are assigned before the CanExecuteFlag lines below query them. Each ElementAt(0)
            // call needs a non-empty sequence and each key must be present, otherwise the read
            // throws.
            VerifyFanMappingData(etsConfiguration, deviceConfiguration);
            _fanMapping = new FanMapping(deviceConfiguration[DbService.FanMapping]);
            _supportedModesMapper = new SupportedModesMapper(deviceConfiguration[DbService.NumberOfOperatingModes].ElementAt(0));
            ConfigureDelaySwitchOff(etsConfiguration);
            ConfigureTempLimits(etsConfiguration, deviceConfiguration);

            // A swing button is enabled only when the GetSwingEnabledInEts byte is non-zero and
            // the device's swing byte has the matching flag bit. With only the horizontal bit
            // present, horizontal is enabled and vertical is disabled.
            SwingMode ownedSwingModes = (SwingMode)deviceConfiguration[DbService.Swing].ElementAt(0);
            HorizontalSwingButtonMetadata.IsEnabled = etsConfiguration[DeviceService.GetSwingEnabledInEts].ElementAt(0) != 0 && (ownedSwingModes & SwingMode.Horizontal) == SwingMode.Horizontal;
            VerticalSwingButtonMetadata.IsEnabled = etsConfiguration[DeviceService.GetSwingEnabledInEts].ElementAt(0) != 0 && (ownedSwingModes & SwingMode.Vertical) == SwingMode.Vertical;

            // Silent mode needs both the device byte and the ETS byte to be non-zero.
            SilentModeButtonMetadata.IsEnabled = deviceConfiguration[DbService.Silent].ElementAt(0) != 0 && etsConfiguration[DeviceService.GetSilentEnabledInEts].ElementAt(0) != 0;
            // On an empty reply these three calls show an error and leave the button's IsEnabled
            // as it was.
            Configure(etsConfiguration, DeviceService.GetForceOperationEnabledInEts, ForcedOperationButtonMetadata);
            Configure(etsConfiguration, DeviceService.GetWindowContactEnabledInEts, WindowContactButtonMetadata);
            Configure(etsConfiguration, DeviceService.GetPresenceEnabledInEts, PresenceDetectionButtonMetadata);
            // The notification is raised here, but the effective value still depends on the lock
            // flags read by the getter.
            ScenesAreEnabled = etsConfiguration[DeviceService.GetScenesEnabledInEts].ElementAt(0) != 0;

            ((DelegateBasedCommand<FanStage>)AutomaticSpeedButtonMetadata.Command).CanExecuteFlag = _fanMapping.CheckIfStageIsSupported(FanStage.Automatic);
            ((DelegateBasedCommand<FanStage>)MinSpeedButtonMetadata.Command).CanExecuteFlag = _fanMapping.CheckIfStageIsSupported(FanStage.Min);
            ((DelegateBasedCommand<FanStage>)MedSpeedButtonMetadata.Command).CanExecuteFlag = _fanMapping.CheckIfStageIsSupported(FanStage.Med);
            ((DelegateBasedCommand<FanStage>)MaxSpeedButtonMetadata.Command).CanExecuteFlag = _fanMapping.CheckIfStageIsSupported(FanStage.Max);

            ((DelegateBasedCommand<OperationMode>)AutomaticButtonMetadata.Command).CanExecuteFlag = _supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Automatic);
            ((DelegateBasedCommand<OperationMode>)HeatingButtonMetadata.Command).CanExecuteFlag = _supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Heating);
            ((DelegateBasedCommand<OperationMode>)CoolingButtonMetadata.Command).CanExecuteFlag = _supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Cooling);
            ((DelegateBasedCommand<OperationMode>)FanButtonMetadata.Command).CanExecuteFlag = _supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Fan);
            ((DelegateBasedCommand<OperationMode>)DryButtonMetadata.Command).CanExecuteFlag = _supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Dry);
        }

        private void ConfigureDelaySwitchOff(Dictionary<DeviceService, IEnumerable<byte>> etsConfiguration)
        {
            // An empty reply returns early and keeps the Collapsed default. Otherwise a non-zero
            // first byte shows the delay switch-off controls.
            var bytes = etsConfiguration[DeviceService.GetDelaySwitchOffEnabledInEts].ToArray();

            if (!bytes.Any())
                return;

            DelaySwitchOffVisibility = bytes.ElementAt(0) != 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Enables a button from the first byte of one ETS reply, where non-zero means enabled. On
        /// an empty reply it shows an error naming the service and leaves the button unchanged.
        /// </summary>
        private void Configure(Dictionary<DeviceService, IEnumerable<byte>> etsConfiguration, DeviceService deviceService, ButtonMetadata buttonMetadata)
        {
            var  configurationBytes = etsConfiguration[deviceService].ToArray();

            if (!configurationBytes.Any())
            {
                _messageBoxService.ShowError($"Failed to read {deviceService} configuration bytes", "Error");
                return;
            }

            buttonMetadata.IsEnabled = configurationBytes.ElementAt(0) != 0;
        }

        private void ConfigureTempLimits(Dictionary<DeviceService, IEnumerable<byte>> etsConfiguration,
                                         Dictionary<DbService, IEnumerable<byte>> deviceConfiguration)
        {

            // The GetTempLimit reply must hold at least three bytes: an enable flag, a minimum and
            // a maximum. For example, bytes 1, 18, 26 give an enabled limit with MinTemp "18°C"
            // and MaxTemp "26°C".
            _tempLimitIsEnabledInEts = etsConfiguration[DeviceService.GetTempLimit].ElementAt(0) != 0;
            _minTempInEts = etsConfiguration[DeviceService.GetTempLimit].ElementAt(1);
            _maxTempInEts = etsConfiguration[DeviceService.GetTempLimit].ElementAt(2);

            _minTempFromDb = deviceConfiguration[DbService.TempMin].ElementAt(0);
            _maxTempFromDb = deviceConfiguration[DbService.TempMax].ElementAt(0);

            // When the ETS limit is enabled, only the text and visibility change here. The
            // editor's range switches to the ETS bounds only after GetTempLimitState reports
            // Active.
            if (_tempLimitIsEnabledInEts)
            {
                MinTemp = $"{_minTempInEts}°C";
                MaxTemp = $"{_maxTempInEts}°C";
                TemperatureLimitsVisibility = Visibility.Visible;
            }
            else
            {
                 // Without an ETS limit, the editor is bounded by the device's TempMin and TempMax
                 // bytes.
                 TemperatureViewModel.ValueViewModel.Minimum = _minTempFromDb;
                 TemperatureViewModel.ValueViewModel.Maximum = _maxTempFromDb;
                 TemperatureLimitsVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The lock and scene properties are computed from fields, so their change notifications
        /// must be raised by hand.
        /// </summary>
        private void GenericPriorityUpdate()
        {
            OnPropertyChanged(nameof(ShouldLockOperationsWithPriorityLowerThan1));
            OnPropertyChanged(nameof(ShouldLockOperationsWithPriorityLowerThan2));
            OnPropertyChanged(nameof(ScenesAreEnabled));

            // Forced operation shows the priority-one lock. Through that setter this also makes
            // priority two Visible, and the early return keeps it so. Otherwise both first become
            // Hidden, and priority two is then set from the wider lock. For example, with forced
            // off and the window contact on, one is Hidden and two is Visible.
            PriorityOneLockVisibility = ShouldLockOperationsWithPriorityLowerThan1 ? Visibility.Visible : Visibility.Hidden;

            if (PriorityOneLockVisibility == Visibility.Visible)
                return;
            PriorityTwoLockVisibility = ShouldLockOperationsWithPriorityLowerThan2 ? Visibility.Visible : Visibility.Hidden;
        }

        private void SetForcedOperationStatus(bool forcedOperationIsEnabled)
        {
            // The field must be set before GenericPriorityUpdate, because the computed lock
            // properties read it.
            _forcedOperationIsActive = forcedOperationIsEnabled;

            GenericPriorityUpdate();

            ForcedOperationButtonMetadata.IsSet = forcedOperationIsEnabled;
        }

        public void SetWindowContactStatus(bool windowContactStatus)
        {
            _windowContactIsActive = windowContactStatus;

            GenericPriorityUpdate();

            WindowContactButtonMetadata.IsSet = windowContactStatus;
        }

        private void SetPresenceDetectionStatus(bool presenceDetectionStatus)
        {
            // Presence does not feed either lock flag. It only refreshes the lock display and the
            // button's IsSet.
            GenericPriorityUpdate();

            PresenceDetectionButtonMetadata.IsSet = presenceDetectionStatus;
        }

        private void SendStatus(Model.Status statusToBeSend)
        {
            // Each status change is scheduled alone, at high priority.
            _communicationController.Schedule(new List<IOperationRequest>
                {
                    _requestsProvider.SetStatus(statusToBeSend)
                }, lanleLor.Base.Priority.High);
        }

        private void ExecuteSceneOperation(byte sceneNumber, FunctionService functionService)
        {
            // Scene teach and recall requests go at low priority, like the device-service toggles.
            _communicationController.Schedule(new List<IOperationRequest>
                {
                    _requestsProvider.CreateSceneRequest(sceneNumber, functionService)
                }, lanleLor.Base.Priority.Low);
        }

        public void HandleResponse(Model.Service service, byte functionByte, IEnumerable<byte> rawData)
        {

            // A null or empty reply is logged with its function byte in two-digit hex and dropped.
            if (rawData == null || !rawData.Any())
            {
                Logger.GetLogger().LogError($"No data received for {service}. Function byte: {functionByte:X2}");
                return;
            }

            // For function-service replies, only function byte 0x00 is decoded, as a status read.
            // Any other function byte is ignored without a log entry.
            if (service == Model.Service.FunctionService)
            {
                if (functionByte == 0x00)
                {
                    HandleReadStatusFunction(rawData);
                }

                return;
            }

            if (service == Model.Service.DeviceService)
            {
                // For device-service replies, the function byte is cast straight to the
                // DeviceService enum to choose a handler.
                HandleDeviceService((DeviceService)functionByte, rawData);
            }
        }

        private void HandleDeviceService(DeviceService deviceService, IEnumerable<byte> rawData)
        {
            // Each handled service reads only the first byte, where non-zero means on or Active.
            // Unlisted services are logged as a warning with a hex dump; bytes 1 and 255, for
            // example, appear as "0x01,0xFF".
            if (deviceService == DeviceService.GetForceOperationState)
            {
                SetForcedOperationStatus(rawData.ElementAt(0) != 0);
            }
            else if (deviceService == DeviceService.GetPresenceState)
            {
                SetPresenceDetectionStatus(rawData.ElementAt(0) != 0);
            }
            else if (deviceService == DeviceService.GetWindowContactState)
            {
                SetWindowContactStatus(rawData.ElementAt(0) != 0);
            }
            else if (deviceService == DeviceService.GetComObjectValueFromDelaySwitchOff)
            {
                DelaySwitchOffEnabledStatus = rawData.ElementAt(0) == 0 ? Status.InActive : Status.Active;
            }
            else if (deviceService == DeviceService.GetTempLimitState)
            {
                TemperatureLimitStatus = rawData.ElementAt(0) == 0 ? Status.InActive : Status.Active;

                // The ETS bounds apply only when the limit is enabled in ETS and the device
                // reports it as active. In every other case, the device's own TempMin and TempMax
                // bound the editor.
                if(_tempLimitIsEnabledInEts && TemperatureLimitStatus == Status.Active)
                {
                    TemperatureViewModel.ValueViewModel.Minimum = _minTempInEts;
                    TemperatureViewModel.ValueViewModel.Maximum = _maxTempInEts;
                }
                else
                {
                    TemperatureViewModel.ValueViewModel.Minimum = _minTempFromDb;
                    TemperatureViewModel.ValueViewModel.Maximum = _maxTempFromDb;
                }

                // The debug text reports the bounds actually applied to the editor, read back
                // after the change.
                DebugMinMaxTempInformation = $"Min: {TemperatureViewModel.ValueViewModel.Minimum}°C, Max: {TemperatureViewModel.ValueViewModel.Maximum}°C";
            }
            else
            {
              Logger.GetLogger().LogWarning($"Not handled response: {deviceService}: {string.Join(",", rawData.Select(b => "0x" + b.ToString("X2")))}");
            }
        }

        private void HandleReadStatusFunction(IEnumerable<byte> rawData)
        {
            // The reply is copied to an array, so the count and the Status constructor do not
            // enumerate the source again. Only a reply of exactly 7 bytes is decoded; any other
            // length is logged and ignored.
            rawData = rawData.ToArray();
            if(rawData.Count() != 7)
            {
                Logger.GetLogger().LogError($"Expected to have 7 bytes when receving Status but received {rawData.Count()}");
                return;
            }

            rawData = rawData.ToArray();
            Model.Status status = new Model.Status(rawData.ToArray());

            // Power writes both IsSet and IsUnset, so the on and off states are each reflected
            // explicitly.
            SwitchButtonMetadata.IsSet = status.PowerStatus;
            SwitchButtonMetadata.IsUnset = !status.PowerStatus;

            // Only supported modes are updated. The button of an unsupported mode keeps whatever
            // state it had.
            if(_supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Automatic))
                AutomaticButtonMetadata.IsSet = status.OperationMode == OperationMode.Automatic;

            if (_supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Heating))
                HeatingButtonMetadata.IsSet = status.OperationMode == OperationMode.Heating;

            if (_supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Cooling))
                CoolingButtonMetadata.IsSet = status.OperationMode == OperationMode.Cooling;

            if (_supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Fan))
                FanButtonMetadata.IsSet = status.OperationMode == OperationMode.Fan;

            if (_supportedModesMapper.CheckIfOperationModeIsSupported(OperationMode.Dry))
                DryButtonMetadata.IsSet = status.OperationMode == OperationMode.Dry;

            // The raw fan byte from the status is translated back into a stage through the same
            // mapping that the speed commands use for sending.
            FanStage fanStageBasedOnFanMapping = _fanMapping.GetFanStage(status.FanStage);

            if(_fanMapping.CheckIfStageIsSupported(FanStage.Automatic))
                AutomaticSpeedButtonMetadata.IsSet = fanStageBasedOnFanMapping == FanStage.Automatic;

            if (_fanMapping.CheckIfStageIsSupported(FanStage.Min))
                MinSpeedButtonMetadata.IsSet = fanStageBasedOnFanMapping == FanStage.Min;

            if (_fanMapping.CheckIfStageIsSupported(FanStage.Med))
                MedSpeedButtonMetadata.IsSet = fanStageBasedOnFanMapping == FanStage.Med;

            if (_fanMapping.CheckIfStageIsSupported(FanStage.Max))
                MaxSpeedButtonMetadata.IsSet = fanStageBasedOnFanMapping == FanStage.Max;

            // Swing and silent buttons are updated only when Initialize enabled them.
            if (HorizontalSwingButtonMetadata.IsEnabled)
            {
                HorizontalSwingButtonMetadata.IsSet = status.SwingHorizontal;
                HorizontalSwingButtonMetadata.IsUnset = !status.SwingHorizontal;
            }

            if (VerticalSwingButtonMetadata.IsEnabled)
            {
                VerticalSwingButtonMetadata.IsSet = status.SwingVertical;
                VerticalSwingButtonMetadata.IsUnset = !status.SwingVertical;
            }

            if (SilentModeButtonMetadata.IsEnabled)
            {
                SilentModeButtonMetadata.IsSet = status.SilentMode;
                SilentModeButtonMetadata.IsUnset = !status.SilentMode;
            }

            // A reported 0xF0 is shown as 0; any other byte is shown unchanged.
            TemperatureViewModel.SetValue(status.Temperature == 0xF0 ? 0 : status.Temperature);
        }

        public override void OnEnter()
        {
            // Entering the tab enables the controller's control properties, then displays the help
            // page resolved from the resource name pattern.
            LorviviaCommunicationController.EnableControlProperties();
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("Extension.Lorvivia.Help.Lorvivia_Knx_{0}.html"));
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            // The base class is updated first. The tab and the temperature editor are then enabled
            // only while configuration mode is on.
            base.SetConfigurationMode(isConfigurationModeEnabled);
            IsEnabled = isConfigurationModeEnabled;
            TemperatureViewModel.IsEnabled = isConfigurationModeEnabled;
        }
    }
}
