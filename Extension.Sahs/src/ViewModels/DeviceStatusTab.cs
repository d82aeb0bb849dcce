/*
 * Drives the device status tab: it shows a simple overview, weather and safety alarm items and
 * central command controls, and sends central shutter, scene, load shedding and switching commands
 * through the device service. On entry it builds the overview and alarm items, requests alarm
 * statuses, the load shedding stage and basic status reads, and decides which central command
 * groups to show. It then republishes the read/write mode so the newly built items pick it up. A
 * SwitchToReadWriteEvent subscription made in the constructor enables or disables all commands and
 * alarm items together, and commands report only failure, through the NotEnabledInEts notice.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.ViewModels.Overview;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.ViewModels
{
    public class DeviceStatusTab : TabItemViewModelBase
    {
        #region Fields

        private readonly SasDevice _device;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ISahParameterServices _parameterServices;
        private readonly ISecurityService _securityService;
        private readonly IShutterService _shutterService;
        private readonly ISwitchingService _switchingService;
        private readonly ISahDeviceService _sahDeviceService;

        private OverviewViewModelBase _overview;
        private Visibility _sahsBlocksVisibility;
        private Visibility _safetyPriorityVisibility;
        private Visibility _weatherSafetyShadingVisibility;
        private string _activeLoadSheddingStage;
        private int _slatsPosition;
        private int _shutterPosition;
        private int _sceneNumber;
        /// <summary>
        /// Starts at 1 so the stage selector has a value before the user picks one;
        /// ChangeLoadShedding sends it cast to a byte.
        /// </summary>
        private int _selectedLoadSheddingStage = 1;
        private bool _isLoadSheddingActivated;
        /// <summary>
        /// Starts false; OnEnter publishes its negation, so the first entry puts the tab in
        /// read-only mode until a SwitchToReadWriteEvent with false arrives.
        /// </summary>
        private bool _isNotReadOnlyMode;
        /// <summary>
        /// The four central command fields hold a Visibility rather than a bool; OnEnter sets each
        /// to Collapsed when the device service reports the matching dependency enabled, and to
        /// Visible otherwise.
        /// </summary>
        private Visibility _isCentralCommandsSwitchingEnabled;
        private Visibility _isCentralCommandsLoadSheddingEnabled;
        private Visibility _isCentralCommandsShutterEnabled;
        private Visibility _isCentralCommandsScenesEnabled;

        #endregion

        #region Properties

        /// <summary>
        /// Null until InitializeSecuritySettings runs on a device with a shutter function, and
        /// stays null on devices without one, which the null checks in OnSwitchToReadWriteEvent
        /// allow for.
        /// </summary>
        public IEnumerable<AlarmItemViewModel> AlarmItems { get; private set; }

        /// <summary>
        /// Rebuilt on every OnEnter from the activated safety alarms; after the first entry it can
        /// be empty but is not null.
        /// </summary>
        public IEnumerable<SafetyPriorityItemViewModel> SafetyItems { get; private set; }

        public OverviewViewModelBase Overview
        {
            get => _overview;
            private set
            {
                _overview = value;
                OnPropertyChanged("Overview");
            }
        }

        public Visibility SahsBlocksVisibility
        {
            get => _sahsBlocksVisibility;
            private set
            {
                _sahsBlocksVisibility = value;
                OnPropertyChanged("SahsBlocksVisibility");
            }
        }

        public Visibility SafetyPriorityVisibility
        {
            get => _safetyPriorityVisibility;
            private set
            {
                _safetyPriorityVisibility = value;
                OnPropertyChanged("SafetyPriorityVisibility");
            }
        }

        public Visibility WeatherAlarmsShadingVisibility
        {
            get => _weatherSafetyShadingVisibility;
            private set
            {
                _weatherSafetyShadingVisibility = value;
                OnPropertyChanged("WeatherAlarmsShadingVisibility");
            }
        }

        /// <summary>
        /// Set from the last value of the load shedding stage reply, in its string form.
        /// </summary>
        public string ActiveLoadSheddingStage
        {
            get => _activeLoadSheddingStage;
            set
            {
                _activeLoadSheddingStage = value;
                OnPropertyChanged("ActiveLoadSheddingStage");
            }
        }

        /// <summary>
        /// Treated as a percentage: AdjustSlats scales it by 255/100 before sending.
        /// </summary>
        public int SlatsPosition
        {
            get => _slatsPosition;
            set
            {
                _slatsPosition = value;
                OnPropertyChanged("SlatsPosition");
            }
        }

        /// <summary>
        /// Treated as a percentage and scaled the same way in MoveToPosition.
        /// </summary>
        public int ShutterPosition
        {
            get => _shutterPosition;
            set
            {
                _shutterPosition = value;
                OnPropertyChanged("ShutterPosition");
            }
        }

        /// <summary>
        /// Sent as a byte by RecallScene and StoreScene; the constructor sets it to 1.
        /// </summary>
        public int SceneNumber
        {
            get => _sceneNumber;
            set
            {
                _sceneNumber = value;
                OnPropertyChanged("SceneNumber");
            }
        }

        public int SelectedLoadSheddingStage
        {
            get => _selectedLoadSheddingStage;
            set
            {
                _selectedLoadSheddingStage = value;
                OnPropertyChanged("SelectedLoadSheddingStage");
            }
        }

        public bool IsLoadSheddingActivated
        {
            get => _isLoadSheddingActivated;
            set
            {
                _isLoadSheddingActivated = value;
                OnPropertyChanged("IsLoadSheddingActivated");
            }
        }

        /// <summary>
        /// Mirrors IsEnabled after each SwitchToReadWriteEvent; OnEnter publishes its negation to
        /// reapply the current mode.
        /// </summary>
        public bool IsNotReadOnlyMode
        {
            get => _isNotReadOnlyMode;
            set
            {
                _isNotReadOnlyMode = value;
                OnPropertyChanged("IsNotReadOnlyMode");
            }
        }

        public Visibility IsCentralCommandsSwitchingEnabled
        {
            get => _isCentralCommandsSwitchingEnabled;
            private set
            {
                _isCentralCommandsSwitchingEnabled = value;
                OnPropertyChanged("IsCentralCommandsSwitchingEnabled");
            }
        }

        public Visibility IsCentralCommandsLoadSheddingEnabled
        {
            get => _isCentralCommandsLoadSheddingEnabled;
            private set
            {
                _isCentralCommandsLoadSheddingEnabled = value;
                OnPropertyChanged("IsCentralCommandsLoadSheddingEnabled");
            }
        }

        public Visibility IsCentralCommandsShutterEnabled
        {
            get => _isCentralCommandsShutterEnabled;
            private set
            {
                _isCentralCommandsShutterEnabled = value;
                OnPropertyChanged("IsCentralCommandsShutterEnabled");
            }
        }

        public Visibility IsCentralCommandsScenesEnabled
        {
            get => _isCentralCommandsScenesEnabled;
            private set
            {
                _isCentralCommandsScenesEnabled = value;
                OnPropertyChanged("IsCentralCommandsScenesEnabled");
            }
        }

        /// <summary>
        /// All ten commands are DelegateBasedCommand instances created in the constructor;
        /// OnSwitchToReadWriteEvent casts them back to set CanExecuteFlag, so assigning another
        /// ICommand type would make that cast throw.
        /// </summary>
        public ICommand MoveAllUpCommand { get; }

        public ICommand MoveAllDownCommand { get; }

        public ICommand StopCommand { get; }

        public ICommand MoveToPositionCommand { get; }

        public ICommand AdjustSlatsCommand { get; }

        public ICommand RecallSceneCommand { get; }

        public ICommand StoreSceneCommand { get; }

        public ICommand ChangeLoadSheddingCommand { get; }

        public ICommand CentralCommandSwitchingStateOnCommand { get; }

        public ICommand CentralCommandSwitchingStateOffCommand { get; }
        
        #endregion

        /// <summary>
        /// Resolves the four services once, sets the scene default, shows the shutter blocks only
        /// for devices with a shutter function and subscribes to SwitchToReadWriteEvent.
        /// </summary>
        public DeviceStatusTab(SasDevice device, ISahParameterServices parameterServices, IEventAggregator eventAggregator, IMessageBoxService messageBoxService)
        {
            _device = device;
            _parameterServices = parameterServices;
            _securityService = parameterServices.GetService<ISecurityService>();
            _shutterService = parameterServices.GetService<IShutterService>();
            _switchingService = parameterServices.GetService<ISwitchingService>();
            _sahDeviceService = parameterServices.GetService<ISahDeviceService>();

            _eventAggregator = eventAggregator;
            _messageBoxService = messageBoxService;

            Caption = LocalizableStrings.Messages["DeviceStatus"].ToString();
            SceneNumber = 1;
            SahsBlocksVisibility = device.Capabilities.HasShutterFunction
                ? Visibility.Visible
                : Visibility.Collapsed;

            MoveAllUpCommand = new DelegateBasedCommand(MoveAllUp);
            MoveAllDownCommand = new DelegateBasedCommand(MoveAllDown);
            StopCommand = new DelegateBasedCommand(Stop);
            MoveToPositionCommand = new DelegateBasedCommand(MoveToPosition);
            AdjustSlatsCommand = new DelegateBasedCommand(AdjustSlats);
            RecallSceneCommand = new DelegateBasedCommand(RecallScene);
            StoreSceneCommand = new DelegateBasedCommand(StoreScene);
            ChangeLoadSheddingCommand = new DelegateBasedCommand(ChangeLoadShedding);
            CentralCommandSwitchingStateOnCommand = new DelegateBasedCommand(CentralCommandSwitchingStateOn);
            CentralCommandSwitchingStateOffCommand = new DelegateBasedCommand(CentralCommandSwitchingStateOff);

            // The handler runs both for events published elsewhere and for the one OnEnter
            // publishes itself.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
        }


        /// <summary>
        /// A payload of true means read-only: IsEnabled becomes false, and every command, the
        /// read-only flag and each alarm and safety item follow it. For example, an event with
        /// false enables all ten commands and calls SetReadWriteMode(true) on each item.
        /// </summary>
        private void OnSwitchToReadWriteEvent(bool e)
        {
            IsEnabled = !e;

            ((DelegateBasedCommand) MoveAllUpCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) MoveAllDownCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) StopCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) MoveToPositionCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) AdjustSlatsCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) RecallSceneCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) StoreSceneCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) ChangeLoadSheddingCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) CentralCommandSwitchingStateOnCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand) CentralCommandSwitchingStateOffCommand).CanExecuteFlag = IsEnabled;

            IsNotReadOnlyMode = IsEnabled;

            // AlarmItems stays null on devices without a shutter function, and both lists are null
            // before the first OnEnter, hence the checks.
            if (AlarmItems != null)
            {
                foreach (var itm in AlarmItems)
                {
                    itm.SetReadWriteMode(IsEnabled);
                }
            }

            if (SafetyItems != null)
            {
                foreach (var itm in SafetyItems)
                {
                    itm.SetReadWriteMode(IsEnabled);
                }
            }
        }

        /// <summary>
        /// Order matters here. The overview must exist before InitializeSecuritySettings, whose
        /// weather alarm callback updates it. The alarm and safety items must also be built before
        /// the mode is republished at the end, so that they receive the current read/write state.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            _device.AddRevokeMenu();
            _device.ClearCyclicalTelegrams();
            Overview = new SimpleOverviewViewModel(_device, _parameterServices, _messageBoxService, _eventAggregator);
            Overview.AddRows();
            InitializeSecuritySettings();
            InitializeCentralCommandLoadShedding();
            ReadBasicOverview();

            // Each central command group is collapsed when the device service reports its
            // dependency enabled and shown otherwise; for example, an enabled load shedding stage
            // dependency hides the central load shedding controls.
            IsCentralCommandsLoadSheddingEnabled = _sahDeviceService.CheckIfDependencyIsEnabled(
                SahDeviceInputHandle.AL_SAHDEVICE_LOAD_SHEDDING_STAGE)
                ? Visibility.Collapsed
                : Visibility.Visible;

            IsCentralCommandsScenesEnabled = _sahDeviceService.CheckIfDependencyIsEnabled(
                SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SCENE_8_BIT)
                ? Visibility.Collapsed
                : Visibility.Visible;

            IsCentralCommandsSwitchingEnabled = _sahDeviceService.CheckIfDependencyIsEnabled(
                SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SWITCHING)
                ? Visibility.Collapsed
                : Visibility.Visible;

            // Without a shutter function the shutter group is always collapsed and its dependency
            // is not queried.
            if (_device.Capabilities.HasShutterFunction)
                IsCentralCommandsShutterEnabled = _sahDeviceService.CheckIfDependencyIsEnabled(
                    SahDeviceInputHandle.AL_SAHDEVICE_COMMON_HEIGHT)
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            else
                IsCentralCommandsShutterEnabled = Visibility.Collapsed;

            // Publishing !IsNotReadOnlyMode makes OnSwitchToReadWriteEvent set IsEnabled back to
            // IsNotReadOnlyMode, reapplying the current mode to the items created above; on the
            // first entry the payload is true, which means read-only.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Publish(!IsNotReadOnlyMode);
            _device.DisplayHelp(HelpPage.DeviceStatus);
        }

        /// <summary>
        /// Leaves the overview, removes its rows, drops it and then clears cyclical telegrams;
        /// AlarmItems and SafetyItems are kept until the next OnEnter replaces them.
        /// </summary>
        public override void OnLeave()
        {
            base.OnLeave();
            _device.RemoveRevokeMenu();
            Overview.OnLeave();
            Overview.RemoveRows();
            Overview = null;
            _device.ClearCyclicalTelegrams();
        }

        /// <summary>
        /// Reads the security parameters once. On shutter devices it builds one alarm item for each
        /// activated wind alarm (three possible), the rain alarm and the frost alarm; on every
        /// device it builds one safety item for each activated safety alarm. Each section is shown
        /// only when it has at least one item. It then requests the current statuses, and the
        /// replies update the items.
        /// </summary>
        private void InitializeSecuritySettings()
        {
            var securityParams = _securityService.GetSecurityParameters();
            // Reset first so that a device without a shutter function always hides the weather
            // alarm section.
            WeatherAlarmsShadingVisibility = Visibility.Collapsed;

            if (_device.Capabilities.HasShutterFunction)
            {
                var alarmItems = new List<AlarmItemViewModel>();
                if (securityParams.WindActivated1)
                    alarmItems.Add(new AlarmItemViewModel(_device, AlarmType.WindAlarm1, _securityService,
                        _messageBoxService));
                if (securityParams.WindActivated2)
                    alarmItems.Add(new AlarmItemViewModel(_device, AlarmType.WindAlarm2, _securityService,
                        _messageBoxService));
                if (securityParams.WindActivated3)
                    alarmItems.Add(new AlarmItemViewModel(_device, AlarmType.WindAlarm3, _securityService,
                        _messageBoxService));
                if (securityParams.RainActivated)
                    alarmItems.Add(new AlarmItemViewModel(_device, AlarmType.RainAlarm, _securityService,
                        _messageBoxService));
                if (securityParams.FrostActivated)
                    alarmItems.Add(new AlarmItemViewModel(_device, AlarmType.FrostAlarm, _securityService,
                        _messageBoxService));

                AlarmItems = alarmItems;

                WeatherAlarmsShadingVisibility = AlarmItems.Any()
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            // Raised explicitly because the AlarmItems auto-property setter sends no change
            // notification; the same applies to SafetyItems below.
            OnPropertyChanged("AlarmItems");

            var safetyItmes = new List<SafetyPriorityItemViewModel>();
            if (securityParams.SecurityActivated1)
                safetyItmes.Add(new SafetyPriorityItemViewModel(_device, SafetyAlarmType.Alarm1, _securityService,
                    _messageBoxService));
            if (securityParams.SecurityActivated2)
                safetyItmes.Add(new SafetyPriorityItemViewModel(_device, SafetyAlarmType.Alarm2, _securityService,
                    _messageBoxService));
            if (securityParams.SecurityActivated3)
                safetyItmes.Add(new SafetyPriorityItemViewModel(_device, SafetyAlarmType.Alarm3, _securityService,
                    _messageBoxService));

            SafetyItems = safetyItmes;
            SafetyPriorityVisibility = SafetyItems.Any() ? Visibility.Visible : Visibility.Collapsed;

            OnPropertyChanged("SafetyItems");

            if (_device.Capabilities.HasShutterFunction)
            {
                // The weather status request is made only for shutter devices, where AlarmItems
                // was just assigned, so the loop in the callback has a list to iterate.
                _securityService.GetWeatherSafetyAlarmStatuses(_device.GetSecuritySettingsChannelIndex(),
                    data =>
                    {
                        foreach (var itm in AlarmItems)
                        {
                            // Each item gets the reply without its first four bytes, while the
                            // overview receives the full reply; for example, a 6-byte reply
                            // reaches each item as only its last 2 bytes.
                            itm.Update(data.Skip(4).ToArray());
                        }

                        (Overview as SimpleOverviewViewModel)?.UpdateWeatherSafetyAlarms(data);
                    }
                );
            }

            // Safety statuses are requested for every device; the callback iterates SafetyItems as
            // it stands when the reply arrives.
            _securityService.GetSafetyPriorityAlarmStatuses(_device.GetSecuritySettingsChannelIndex(),
                data =>
                {
                    foreach (var itm in SafetyItems)
                    {
                        itm.Update(data.Skip(4).ToArray());
                    }
                }
            );
        }

        /// <summary>
        /// Requests the current load shedding stage and uses only the last value of the reply. A
        /// last value of 3 makes the stage text "3" and counts load shedding as activated; a last
        /// value of 0 gives "0" and not activated. An empty reply would make Last throw.
        /// </summary>
        private void InitializeCentralCommandLoadShedding()
        {
            _sahDeviceService.GetLoadSheddingStageClient(data =>
            {
                var res = data.Last();
                ActiveLoadSheddingStage = res.ToString();
                IsLoadSheddingActivated = res > 0;
            });

        }

        /// <summary>
        /// Only issues read requests. Shutter reads are skipped without a shutter function, while
        /// switching status, priority states and statuses of operation are always read. Unlike the
        /// details tab, it does not read load shedding stages, time functions or sun protection.
        /// </summary>
        private void ReadBasicOverview()
        {
            if (_device.Capabilities.HasShutterFunction)
            {
                _shutterService.ReadAllBlindsPosition();
                _shutterService.ReadAllSlatsPosition();
                _shutterService.ReadShutterAllSlatusesOfOperation();
                _shutterService.ReadAllWeatherSafetyAlarmsMask1();
                _shutterService.ReadAllWeatherSafetyAlarmsMask2();
            }

            _switchingService.ReadAllSwitchingStatus();
            _switchingService.ReadAllPriorityStates();
            _switchingService.ReadSwitchingAllStatusesOfOperation();
        }

        /// <summary>
        /// MoveAllShutters takes true for down and false for up, as this pair of callers shows.
        /// </summary>
        private void MoveAllUp()
        {
            var isSucceeded = _sahDeviceService.MoveAllShutters(false);
            ShowMessageBox(isSucceeded);
        }

        private void MoveAllDown()
        {
            var isSucceeded = _sahDeviceService.MoveAllShutters(true);
            ShowMessageBox(isSucceeded);
        }

        private void Stop()
        {
            var isSucceeded = _sahDeviceService.StopMovingAllShutters();
            ShowMessageBox(isSucceeded);
        }

        /// <summary>
        /// Converts the percentage to a byte with integer arithmetic: 50 gives 50*255/100 = 127,
        /// and 100 gives 255; in an unchecked context, values above 100 would wrap in the byte
        /// cast.
        /// </summary>
        private void MoveToPosition()
        {
            var isSucceeded = _sahDeviceService.MoveShuttersToPosition((byte) (ShutterPosition * 255 / 100));
            ShowMessageBox(isSucceeded);
        }

        private void AdjustSlats()
        {
            var isSucceeded = _sahDeviceService.AdjustSlatsPosition((byte) (SlatsPosition * 255 / 100));
            ShowMessageBox(isSucceeded);
        }

        /// <summary>
        /// SceneNumber is cast to a byte, so only values from 0 to 255 reach the device unchanged.
        /// </summary>
        private void RecallScene()
        {
            var isSucceeded = _sahDeviceService.RecallScene((byte) SceneNumber);
            ShowMessageBox(isSucceeded);
        }

        private void StoreScene()
        {
            var isSucceeded = _sahDeviceService.StoreScene((byte) SceneNumber);
            ShowMessageBox(isSucceeded);
        }

        private void ChangeLoadShedding()
        {
            var isSucceeded = _sahDeviceService.SetLoadShedding((byte) SelectedLoadSheddingStage);
            ShowMessageBox(isSucceeded);
        }

        private void CentralCommandSwitchingStateOn()
        {
            ChangeCentralCommandSwitchingState(true);
        }

        private void CentralCommandSwitchingStateOff()
        {
            ChangeCentralCommandSwitchingState(false);
        }

        /// <summary>
        /// Shared by the On and Off commands, which differ only in the state they pass.
        /// </summary>
        private void ChangeCentralCommandSwitchingState(bool switchingState)
        {
            var isSucceeded = _sahDeviceService.ChangeCentralCommandSwitchState(switchingState);
            ShowMessageBox(isSucceeded);
        }

        /// <summary>
        /// The flag is the result returned by the device service call; only false shows the
        /// NotEnabledInEts information box, and success shows nothing.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(
                    LocalizableStrings.Messages["NotEnabledInEts"].ToString(),
                    string.Empty, true);
        }
    }
}
