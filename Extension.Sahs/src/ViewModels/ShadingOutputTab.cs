/*
 * Runs the shading (shutter) output tab of a device. Each time the tab is entered, it reads the
 * channel's parameters, or the shared template's where the channel is set to use the template. It
 * then rebuilds the alarm items and the control, weather-safety and scene view models, and fills
 * bindable status, text and visibility properties. Status values arrive through shutter and
 * security service callbacks, which map bits of the last received byte to Active or Inactive and
 * label each toggle Activate or Deactivate. The six commands write the opposite of a current
 * status, or an entered position, and show an information message when the service returns false.
 * A SwitchToReadWriteEvent subscription enables or disables every command and child view model,
 * and OnEnter reapplies the current mode once the children are rebuilt.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.Model.Shutter;
using Extension.Elvotix.ViewModels.Shutter;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Shutter = Extension.Elvotix.Communication.Model.Shutter;
using ShutterViewModel = Extension.Elvotix.ViewModels.Shutter.ControlViewModel;

namespace Extension.Elvotix.ViewModels
{
    /// <summary>
    /// The ViewModel responsible for the Shutter output tab.
    /// </summary>
    public class ShadingOutputTab : OutputTabBase
    {
        #region Variables

        /// <summary>
        /// Resolved from parameterServices in the constructor. Its security parameters decide which
        /// alarm items exist, and it supplies the weather safety alarm statuses.
        /// </summary>
        private readonly ISecurityService _securityService;

        /// <summary>
        /// Every channel read and write in this class goes through this service using
        /// _channelIndex. It is also handed to the control and weather safety view models.
        /// </summary>
        private readonly IShutterService _shutterService;

        /// <summary>
        /// Supplies the template parameters that replace the channel's own values whenever the
        /// channel's UseAutomaticSunProtectionTemplate or UseSceneAssignmentsTemplate flag is set.
        /// </summary>
        private readonly IShutterTemplateService _shutterTemplateService;

        private readonly ISahParameterServices _parameterServices;

        /// <summary>
        /// Used only in the constructor to subscribe OnSwitchToReadWriteEvent.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Shows the information message after a write that returned false. It is also passed to
        /// every child view model created here.
        /// </summary>
        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// Derived once in the constructor from the device and the output index. Every service call
        /// and child view model of this tab addresses this channel.
        /// </summary>
        private ushort _channelIndex;

        #endregion
        #region Properties

        /// <summary>
        /// Collapsed when the channel's sun protection function is disabled, which also makes
        /// InitializeAutomaticSunProtection stop early.
        /// </summary>
        private Visibility _automaticSunProtectionVisibility;

        private string _operatingMode;

        /// <summary>
        /// Aggregate of the seven weather safety statuses, computed in the status-of-operation
        /// callback.
        /// </summary>
        private Status _weatherSafetyAlarm;

        private Status _automaticSunProtection;

        private Status _motorInMotion;

        private Status _statusManualOperation;

        /// <summary>
        /// Localized text that shows a no-threshold message for 0, and otherwise the threshold
        /// formatted into a message.
        /// </summary>
        private string _internalLogicThreshold;

        /// <summary>
        /// ToggleAutomaticSunProtection reads this value to decide which state to request.
        /// </summary>
        private Status _automaticSunProtectionStatus;

        private Status _automaticControlBlockedStatus;

        private Status _directControlBlockedStatus;

        private Status _sunStatus;

        /// <summary>
        /// Toggle button labels: Activate while the matching status is Inactive, Deactivate
        /// otherwise, so each label names the action the toggle will take.
        /// </summary>
        private string _automaticSunProtectionText;

        private string _automaticControlBlockedText;

        private string _directControlBlockedText;

        private string _sunText;

        /// <summary>
        /// Display text for the sun = 1 reaction: a localized reaction name, a one-based scene
        /// number, or a percentage.
        /// </summary>
        private string _objectValueHeightForSunEq1;

        private string _objectValueHeightForSunEq0;

        /// <summary>
        /// Set only for individual-position and group-object modes; for any other mode it keeps the
        /// value from an earlier entry.
        /// </summary>
        private string _objectValueSlatForSunEq1;

        private string _objectValueSlatForSunEq0;

        /// <summary>
        /// This and the visibility fields below are computed together in
        /// SetAutomaticSunProtectionVisibilities, and some are derived from others there.
        /// </summary>
        private Visibility _changeSunProtectionHeightVisibility;

        private Visibility _receiveSun1And0HeightViaGroupObjectVisibility;

        private Visibility _receiveSun1HeightViaGroupObjectVisibility;

        private Visibility _receiveSun0HeightViaGroupObjectVisibility;

        private Visibility _changeSunProtectionSlatVisibility;

        private Visibility _receiveSun1And0SlatViaGroupObjectVisibility;

        private Visibility _receiveSun1SlatViaGroupObjectVisibility;

        private Visibility _receiveSun0SlatViaGroupObjectVisibility;

        private Visibility _normalReactionOnSun1HeightVisibility;

        private Visibility _normalReactionOnSun0HeightVisibility;

        private Visibility _normalReactionOnSun1SlatVisibility;

        private Visibility _normalReactionOnSun0SlatVisibility;

        private Visibility _objectValueHeightTextVisibility;

        private Visibility _objectValueSlatTextVisibility;

        private Visibility _bothReactionOnSun1HeightAndSlatVisibility;

        private Visibility _bothReactionOnSun0HeightAndSlatVisibility;

        /// <summary>
        /// Value entered in the view; WriteObjectValueHeight narrows it to a byte before sending
        /// it.
        /// </summary>
        private int _currentHeightPosition;

        private int _currentSlatPosition;

        /// <summary>
        /// Mirrors IsEnabled so views can bind to it; only OnSwitchToReadWriteEvent updates it.
        /// </summary>
        private bool _isNotReadOnlyMode;

        /// <summary>
        /// Collapsed when InitializeSecuritySettings creates no alarm item.
        /// </summary>
        private Visibility _weatherSafetyAlarmsVisibility;

        /// <summary>
        /// All six commands are constructed as DelegateBasedCommand, and OnSwitchToReadWriteEvent
        /// relies on that when it casts them to set CanExecuteFlag.
        /// </summary>
        public ICommand ToggleAutomaticSunProtectionCommand { get; }

        public ICommand ToggleAutomaticControlBlockedCommand { get; }

        public ICommand ToggleDirectControlBlockedCommand { get; }

        public ICommand ToggleSunCommand { get; }

        /// <summary>
        /// Sends CurrentHeightPosition as the height object value used for sun protection.
        /// </summary>
        public ICommand WriteObjectValueHeightCommand { get; }

        public ICommand WriteObjectValueSlatCommand { get; }

        /// <summary>
        /// Replaced by a new instance on every OnEnter, and null before the first entry.
        /// </summary>
        public ShutterViewModel ControlViewModel { get; set; }

        /// <summary>
        /// Rebuilt on every entry. The status-of-operation and security callbacks read and update
        /// its alarm statuses.
        /// </summary>
        public WeatherSafetyAlarmsViewModel WeatherSafetyAlarmsViewModel { get; set; }

        /// <summary>
        /// Created once in the constructor. It is re-initialized and its Scenes list refilled on
        /// every entry.
        /// </summary>
        public ScenesViewModel ShadingScenesViewModel { get; }

        /// <summary>
        /// The private setter raises no change notification, so InitializeSecuritySettings raises
        /// it explicitly after replacing the list.
        /// </summary>
        public IEnumerable<AlarmItemViewModel> AlarmItems { get; private set; }

        #endregion

        /// <summary>
        /// Resolves the security, shutter and template services, subscribes to the read/write
        /// switch, derives the channel, and creates the commands and the scenes view model. Nothing
        /// is read from the device until OnEnter.
        /// </summary>
        public ShadingOutputTab(SasDevice device, byte outputIndex, OutputConfiguration outputConfignration, ISahParameterServices parameterServices, IEventAggregator eventAggregator, IMessageBoxService messageBoxService)
            : base(device, outputIndex, outputConfignration)
        {
            _securityService = parameterServices.GetService<ISecurityService>();
            _shutterService = parameterServices.GetService<IShutterService>();
            _shutterTemplateService = parameterServices.GetService<IShutterTemplateService>();
            _parameterServices = parameterServices;
            _eventAggregator = eventAggregator;
            _messageBoxService = messageBoxService;

            // The handler can run before the first OnEnter, while ControlViewModel,
            // WeatherSafetyAlarmsViewModel and AlarmItems are still null.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);

            // The same channel index is used by all later service calls and by the child view
            // models.
            _channelIndex = device.GetSwitchShutterChannelIndex(outputIndex);

            // Each command calls a private method that writes one value through _shutterService.
            ToggleAutomaticSunProtectionCommand = new DelegateBasedCommand(ToggleAutomaticSunProtection);
            ToggleAutomaticControlBlockedCommand = new DelegateBasedCommand(ToggleAutomaticControlBlocked);
            ToggleDirectControlBlockedCommand = new DelegateBasedCommand(ToggleDirectControlBlocked);
            ToggleSunCommand = new DelegateBasedCommand(ToggleSun);
            WriteObjectValueHeightCommand = new DelegateBasedCommand(WriteObjectValueHeight);
            WriteObjectValueSlatCommand = new DelegateBasedCommand(WriteObjectValueSlat);

            // The caption joins the results of Offset on 'A' for outputIndex and outputIndex + 1,
            // followed by the localized "Shading" text.
            Caption = $"{'A'.Offset(outputIndex)}/{'A'.Offset(outputIndex + 1)} - {LocalizableStrings.Messages["Shading"].ToString()}";

            // The scenes view model gets this tab's channel and the localized "AssignedValue"
            // header. InitializeScenes fills its Scenes collection later.
            ShadingScenesViewModel = new ScenesViewModel(_channelIndex, LocalizableStrings.Messages["AssignedValue"].ToString(), parameterServices, messageBoxService, false);
        }

        /// <summary>
        /// Enables all relevant functions to be able to edit the shutter parameters.
        /// </summary>
        private void OnSwitchToReadWriteEvent(bool isReadOnly)
        {
            // isReadOnly true disables everything; the rest of the method copies this single flag
            // into each command and child view model.
            IsEnabled = !isReadOnly;

            ((DelegateBasedCommand)ToggleAutomaticSunProtectionCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ToggleAutomaticControlBlockedCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ToggleDirectControlBlockedCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ToggleSunCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)WriteObjectValueHeightCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)WriteObjectValueSlatCommand).CanExecuteFlag = IsEnabled;

            // Null-conditional calls because these view models exist only after OnEnter has run.
            ControlViewModel?.SetReadWriteMode(IsEnabled);
            WeatherSafetyAlarmsViewModel?.SetReadWriteMode(IsEnabled);
            ShadingScenesViewModel?.SetReadWriteMode(IsEnabled);
            // Kept equal to IsEnabled so that read-only bindings change together with the
            // commands.
            IsNotReadOnlyMode = IsEnabled;

            // AlarmItems stays null until InitializeSecuritySettings first runs.
            if (AlarmItems != null)
            {
                // Each item gets the same flag, so items created on a later entry depend on
                // OnEnter reapplying the mode.
                foreach (var alarmItem in AlarmItems)
                {
                    alarmItem.SetReadWriteMode(IsEnabled);
                }
            }
        }

        /// <summary>
        /// Method called when the tab is selected.
        /// </summary>
        public override void OnEnter()
        {
            // Base behaviour runs first, before the revoke menu and the data reads.
            base.OnEnter();

            // Paired with RemoveRevokeMenu in OnLeave.
            Device.AddRevokeMenu();
            // Cleared on both entry and leave, so no cyclical telegrams from another tab remain
            // active here.
            Device.ClearCyclicalTelegrams();

            // Runs before InitializeScenes clears and repopulates the Scenes collection.
            ShadingScenesViewModel.Initialize();

            // The callbacks registered by the first two calls read WeatherSafetyAlarmsViewModel,
            // which InitializeWeatherSafetyAlarms assigns later in this sequence. The callbacks
            // therefore rely on that property being set by the time they run.
            InitializeStatusOfOperation();
            InitializeSecuritySettings();
            InitializeAutomaticSunProtection();
            InitializeShutterSlatControl();
            InitializeWeatherSafetyAlarms();
            InitializeScenes();

            // Passing !IsEnabled leaves IsEnabled unchanged and pushes the current mode into the
            // view models and alarm items just recreated. It must stay after the Initialize calls.
            OnSwitchToReadWriteEvent(!IsEnabled);
            // Shows the shutter actuator help page while this tab is active.
            Device.DisplayHelp(HelpPage.ShutterActuator);
        }

        /// <summary>
        /// Method called when the tab is closed.
        /// </summary>
        public override void OnLeave()
        {
            // Undoes the entry steps: the revoke menu added in OnEnter is removed.
            base.OnLeave();

            // Matches RemoveRevokeMenu to the AddRevokeMenu call made on entry.
            Device.RemoveRevokeMenu();
            Device.ClearCyclicalTelegrams();
        }

        /// <summary>
        /// Initializes the status of the operation.
        /// </summary>
        void InitializeStatusOfOperation()
        {
            // Parameters are read synchronously; only the status values below arrive through a
            // callback.
            var shutterParameters = _shutterService.GetShutterChannelParameters(_channelIndex);

            // Any operating mode other than BlindShutterWithSlatAdjustment gets the "without slat
            // adjustment" text.
            OperatingMode = shutterParameters.OperatingMode == Model.Shutter.OperatingMode.BlindShutterWithSlatAdjustment
                ? LocalizableStrings.Messages["ControlWithSlatAdjustment"].ToString()
                : LocalizableStrings.Messages["ControlWithoutSlatAdjustment"].ToString();

            // For example, a threshold of 0 gives the NoThreshold text, while 20 is placed into
            // the ThresholdX format.
            InternalLogicThreshold = shutterParameters.InternalLogicThreshold == 0
                ? LocalizableStrings.Messages["NoThreshold"].ToString()
                : string.Format(LocalizableStrings.Messages["ThresholdX"].ToString(), shutterParameters.InternalLogicThreshold);

            // Everything in this callback is derived from the received data, from the weather
            // safety view model, and from the parameters captured above.
            _shutterService.GetStatusOfOperation(_channelIndex, data =>
            {
                // Alarm wins if any of the seven statuses is Alarm. Otherwise NoAlarm applies if
                // any status is NoAlarm, and Inactive applies only when none is Alarm or NoAlarm.
                // For example, RainAlarm NoAlarm with the rest Inactive gives NoAlarm, but
                // FrostAlarm Alarm gives Alarm whatever the rest hold.
                if (WeatherSafetyAlarmsViewModel.WindAlarm1 == Status.Alarm ||
                    WeatherSafetyAlarmsViewModel.WindAlarm2 == Status.Alarm ||
                    WeatherSafetyAlarmsViewModel.WindAlarm3 == Status.Alarm ||
                    WeatherSafetyAlarmsViewModel.RainAlarm == Status.Alarm ||
                    WeatherSafetyAlarmsViewModel.FrostAlarm == Status.Alarm ||
                    WeatherSafetyAlarmsViewModel.ForcedOperation == Status.Alarm ||
                    WeatherSafetyAlarmsViewModel.Lock == Status.Alarm)
                {
                    WeatherSafetyAlarm = Status.Alarm;
                }
                else if (WeatherSafetyAlarmsViewModel.WindAlarm1 == Status.NoAlarm ||
                    WeatherSafetyAlarmsViewModel.WindAlarm2 == Status.NoAlarm ||
                    WeatherSafetyAlarmsViewModel.WindAlarm3 == Status.NoAlarm ||
                    WeatherSafetyAlarmsViewModel.RainAlarm == Status.NoAlarm ||
                    WeatherSafetyAlarmsViewModel.FrostAlarm == Status.NoAlarm ||
                    WeatherSafetyAlarmsViewModel.ForcedOperation == Status.NoAlarm ||
                    WeatherSafetyAlarmsViewModel.Lock == Status.NoAlarm)
                {
                    WeatherSafetyAlarm = Status.NoAlarm;
                }
                else
                {
                    WeatherSafetyAlarm = Status.Inactive;
                }

                // Requires both the enabled sun protection function and IsBitSet(3) on the last
                // byte; a set bit with the function disabled still gives Inactive.
                AutomaticSunProtection = shutterParameters.IsFunctionSunProtectionEnabled && (data.Last().IsBitSet(3)) ? Status.Active : Status.Inactive;

                // The motor counts as moving when either IsBitSet(0) or IsBitSet(1) holds on the
                // last byte.
                MotorInMotion = data.Last().IsBitSet(0) || data.Last().IsBitSet(1) ? Status.Active : Status.Inactive;

                // Manual operation is read from IsBitSet(4) on the same last byte.
                StatusManualOperation = data.Last().IsBitSet(4) ? Status.Active : Status.Inactive;

                // Uses the same condition as AutomaticSunProtection. ToggleAutomaticSunProtection
                // reads this copy, and the button label below is derived from it.
                AutomaticSunProtectionStatus = shutterParameters.IsFunctionSunProtectionEnabled && (data.Last().IsBitSet(3)) ? Status.Active : Status.Inactive;
                // Example: when the status is Active, the label is Deactivate, and the toggle will
                // request false.
                AutomaticSunProtectionText = AutomaticSunProtectionStatus == Status.Inactive
                    ? LocalizableStrings.Messages["Activate"].ToString()
                    : LocalizableStrings.Messages["Deactivate"].ToString();
            });
        }

        /// <summary>
        /// Initializes the security settings.
        /// </summary>
        void InitializeSecuritySettings()
        {
            // The activation flags decide which alarm types appear as items on this tab.
            var securityParameters = _securityService.GetSecurityParameters();

            // Creates up to five items in fixed order: wind 1 to 3, rain, frost. ForcedOperation
            // and Lock, although checked in the aggregate, get no item here.
            var alarmItems = new List<AlarmItemViewModel>();

            if (securityParameters.WindActivated1)
                alarmItems.Add(new AlarmItemViewModel(Device, AlarmType.WindAlarm1, _securityService, _messageBoxService));

            if (securityParameters.WindActivated2)
                alarmItems.Add(new AlarmItemViewModel(Device, AlarmType.WindAlarm2, _securityService, _messageBoxService));

            if (securityParameters.WindActivated3)
                alarmItems.Add(new AlarmItemViewModel(Device, AlarmType.WindAlarm3, _securityService, _messageBoxService));

            if (securityParameters.RainActivated)
                alarmItems.Add(new AlarmItemViewModel(Device, AlarmType.RainAlarm, _securityService, _messageBoxService));

            if (securityParameters.FrostActivated)
                alarmItems.Add(new AlarmItemViewModel(Device, AlarmType.FrostAlarm, _securityService, _messageBoxService));

            // Replaces the previous entry's list, so the items never accumulate across entries.
            AlarmItems = alarmItems;

            // The whole alarm section is collapsed when no alarm type is activated.
            WeatherSafetyAlarmsVisibility = alarmItems.Any() ? Visibility.Visible : Visibility.Collapsed;

            // Statuses are requested for the device's security settings channel, not for
            // _channelIndex.
            _securityService.GetWeatherSafetyAlarmStatuses(Device.GetSecuritySettingsChannelIndex(), data =>
            {
                // Iterates whatever AlarmItems holds when the callback runs, which is the list
                // assigned above.
                foreach (var item in AlarmItems)
                {
                    // The first four bytes of the response are skipped. For example, a six-byte
                    // response gives each item the last two bytes, each in its own new array.
                    item.Update(data.Skip(4).ToArray());
                }

                // The weather safety view model receives the same trimmed bytes. The
                // status-of-operation aggregate reads the statuses this call updates.
                WeatherSafetyAlarmsViewModel.Update(data.Skip(4).ToArray());
            });

            // Needed because the AlarmItems setter raises no notification of its own.
            OnPropertyChanged("AlarmItems");
        }

        /// <summary>
        /// Initializes the automatic sun protection.
        /// </summary>
        void InitializeAutomaticSunProtection()
        {
            // Parameters are read again here rather than shared with InitializeStatusOfOperation.
            var shutterParameters = _shutterService.GetShutterChannelParameters(_channelIndex);

            AutomaticSunProtectionVisibility = shutterParameters.IsFunctionSunProtectionEnabled
                ? Visibility.Visible
                : Visibility.Collapsed;

            // With sun protection disabled, the object value texts, the visibilities and the
            // blocked or sun statuses keep whatever they held before.
            if (!shutterParameters.IsFunctionSunProtectionEnabled)
                return;

            // Read every time, but used only where UseAutomaticSunProtectionTemplate is true.
            var shutterTemplate = _shutterTemplateService.GetShutterTemplateChannelParameters();

            // The template flag switches both reaction modes, and further below the scene numbers
            // and positions, as a group.
            ReactionOnSunMode reactionOnSun1 = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.ReactionOnSun1Mode : shutterParameters.ReactionOnSun1Mode;
            ReactionOnSunMode reactionOnSun0 = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.ReactionOnSun0Mode : shutterParameters.ReactionOnSun0Mode;

            // Visibilities depend only on the two reaction modes, so they are set before any texts
            // or asynchronous values.
            SetAutomaticSunProtectionVisibilities(reactionOnSun1, reactionOnSun0);

            // These checks are independent ifs, and at most one matches each mode. Group-object
            // modes are left to the asynchronous callback further below.
            if (reactionOnSun1 == ReactionOnSunMode.Down)
            {
                ObjectValueHeightForSunEq1 = LocalizableStrings.Messages["Down"].ToString();
            }

            if (reactionOnSun1 == ReactionOnSunMode.Up)
            {
                ObjectValueHeightForSunEq1 = LocalizableStrings.Messages["Up"].ToString();
            }

            if (reactionOnSun1 == ReactionOnSunMode.Stop)
            {
                ObjectValueHeightForSunEq1 = LocalizableStrings.Messages["Stop"].ToString();
            }

            if (reactionOnSun1 == ReactionOnSunMode.NoReaction)
            {
                ObjectValueHeightForSunEq1 = LocalizableStrings.Messages["NoReaction"].ToString();
            }

            if (reactionOnSun1 == ReactionOnSunMode.SceneAssignment)
            {
                var scene = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.SceneSun1 : shutterParameters.SceneSun1;

                // The displayed number is scene + 1, so a stored 0 is shown as scene 1.
                ObjectValueHeightForSunEq1 = string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (scene + 1));
            }

            if (reactionOnSun1 == ReactionOnSunMode.IndividualPosition)
            {
                // Height and slat come from the same source, template or channel, as the reaction
                // mode itself.
                var heightPosition = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.PositionHeightForSun1 : shutterParameters.PositionHeightForSun1;
                var slatPosition = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.PositionSlatForSun1 : shutterParameters.PositionSlatForSun1;

                // Positions are shown as percentages, for example a height of 60 becomes "60%".
                ObjectValueHeightForSunEq1 = $"{heightPosition}%";
                ObjectValueSlatForSunEq1 = $"{slatPosition}%";
            }

            // The sun = 0 reaction is handled the same way as sun = 1, writing the Eq0 texts
            // instead.
            if (reactionOnSun0 == ReactionOnSunMode.Down)
            {
                ObjectValueHeightForSunEq0 = LocalizableStrings.Messages["Down"].ToString();
            }

            if (reactionOnSun0 == ReactionOnSunMode.Up)
            {
                ObjectValueHeightForSunEq0 = LocalizableStrings.Messages["Up"].ToString();
            }

            if (reactionOnSun0 == ReactionOnSunMode.Stop)
            {
                ObjectValueHeightForSunEq0 = LocalizableStrings.Messages["Stop"].ToString();
            }

            if (reactionOnSun0 == ReactionOnSunMode.NoReaction)
            {
                ObjectValueHeightForSunEq0 = LocalizableStrings.Messages["NoReaction"].ToString();
            }

            if (reactionOnSun0 == ReactionOnSunMode.SceneAssignment)
            {
                var scene = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.SceneSun0 : shutterParameters.SceneSun0;

                // As for sun = 1, the scene is shown one-based.
                ObjectValueHeightForSunEq0 = string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (scene + 1));
            }

            if (reactionOnSun0 == ReactionOnSunMode.IndividualPosition)
            {
                var heightPosition = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.PositionHeightForSun0 : shutterParameters.PositionHeightForSun0;
                var slatPosition = shutterParameters.UseAutomaticSunProtectionTemplate ? shutterTemplate.PositionSlatForSun0 : shutterParameters.PositionSlatForSun0;

                ObjectValueHeightForSunEq0 = $"{heightPosition}%";
                ObjectValueSlatForSunEq0 = $"{slatPosition}%";
            }

            // Positions are requested from the device only when at least one side uses a
            // group-object mode.
            if (reactionOnSun1 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject ||
                reactionOnSun1 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject ||
                reactionOnSun0 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject ||
                reactionOnSun0 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject)
            {
                // The callback captures both reaction modes, so it writes only the texts those
                // modes need.
                _shutterService.GetSunProtectionSlatAndHeightPosition(_channelIndex, data =>
                {
                    if (reactionOnSun1 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject)
                    {
                        // Height comes from the second-to-last element and slat from the last. For
                        // example, a response ending in 40, 75 shows height "40%" and slat "75%".
                        ObjectValueHeightForSunEq1 = $"{data[data.Count() - 2]}%";
                        ObjectValueSlatForSunEq1 = $"{data.Last()}%";
                    }

                    // In receive-only-slat mode the height text for that side is not touched here.
                    if (reactionOnSun1 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject)
                    {
                        ObjectValueSlatForSunEq1 = $"{data.Last()}%";
                    }

                    // Both sides read the same two trailing elements, so sun = 1 and sun = 0 show
                    // identical received values.
                    if (reactionOnSun0 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject)
                    {
                        ObjectValueHeightForSunEq0 = $"{data[data.Count() - 2]}%";
                        ObjectValueSlatForSunEq0 = $"{data.Last()}%";
                    }

                    if (reactionOnSun0 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject)
                    {
                        ObjectValueSlatForSunEq0 = $"{data.Last()}%";
                    }
                });
            }

            // Requested whenever sun protection is enabled, whatever the reaction modes are.
            _shutterService.GetSunProtectionStatuses(_channelIndex, data =>
            {
                // Automatic control blocked comes from IsBitSet(1) on the last byte, and its label
                // follows the Activate/Deactivate rule.
                AutomaticControlBlockedStatus = data.Last().IsBitSet(1) ? Status.Active : Status.Inactive;
                AutomaticControlBlockedText = AutomaticControlBlockedStatus == Status.Inactive
                    ? LocalizableStrings.Messages["Activate"].ToString()
                    : LocalizableStrings.Messages["Deactivate"].ToString();

                // Direct control blocked comes from IsBitSet(4) on the last byte.
                DirectControlBlockedStatus = data.Last().IsBitSet(4) ? Status.Active : Status.Inactive;
                DirectControlBlockedText = DirectControlBlockedStatus == Status.Inactive
                    ? LocalizableStrings.Messages["Activate"].ToString()
                    : LocalizableStrings.Messages["Deactivate"].ToString();

                // The sun status comes from IsBitSet(2). ToggleSun requests the opposite of this
                // value.
                SunStatus = data.Last().IsBitSet(2) ? Status.Active : Status.Inactive;
                SunText = SunStatus == Status.Inactive
                    ? LocalizableStrings.Messages["Activate"].ToString()
                    : LocalizableStrings.Messages["Deactivate"].ToString();
            });
        }

        /// <summary>
        /// Sets the automatic sun protection visibilities.
        /// </summary>
        public void SetAutomaticSunProtectionVisibilities(ReactionOnSunMode reactionOnSun1, ReactionOnSunMode reactionOnSun0)
        {
            // Visible only when both sides receive height and slat via group object. The
            // assignments below read this and each other through their getters, so their order
            // matters.
            ReceiveSun1And0HeightViaGroupObjectVisibility = reactionOnSun1 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject &&
                reactionOnSun0 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Visible when each side receives at least the slat via group object, for example sun
            // 1 ReceiveHeightAndSlatViaGroupObject with sun 0 ReceiveOnlySlatViaGroupObject.
            ReceiveSun1And0SlatViaGroupObjectVisibility = ReceiveSun1And0HeightViaGroupObjectVisibility == Visibility.Visible ||
                (reactionOnSun1 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject ||
                reactionOnSun1 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject) &&
                (reactionOnSun0 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject ||
                reactionOnSun0 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The sun-1-only height row shows when sun 1 receives height and slat but sun 0 does
            // not. For example, sun 1 ReceiveHeightAndSlatViaGroupObject with sun 0 Down shows it.
            ReceiveSun1HeightViaGroupObjectVisibility = ReceiveSun1And0HeightViaGroupObjectVisibility == Visibility.Collapsed &&
                (reactionOnSun1 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject && reactionOnSun0 != ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The sun-1-only slat row needs the shared slat row collapsed. It then shows either
            // with the sun-1 height row, or when sun 1 receives only slat and sun 0 receives
            // nothing via group object. With sun 1 height-and-slat and sun 0 slat-only, it stays
            // collapsed because the shared slat row is visible.
            ReceiveSun1SlatViaGroupObjectVisibility = ReceiveSun1And0SlatViaGroupObjectVisibility == Visibility.Collapsed &&
                (ReceiveSun1HeightViaGroupObjectVisibility == Visibility.Visible
                || reactionOnSun1 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject &&
                reactionOnSun0 != ReactionOnSunMode.ReceiveOnlySlatViaGroupObject &&
                reactionOnSun0 != ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Mirror of the sun-1 height row with the two sides swapped.
            ReceiveSun0HeightViaGroupObjectVisibility = ReceiveSun1And0HeightViaGroupObjectVisibility == Visibility.Collapsed &&
                (reactionOnSun0 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject && reactionOnSun1 != ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Mirror of the sun-1 slat row with the two sides swapped.
            ReceiveSun0SlatViaGroupObjectVisibility = ReceiveSun1And0SlatViaGroupObjectVisibility == Visibility.Collapsed &&
                (ReceiveSun0HeightViaGroupObjectVisibility == Visibility.Visible
                || reactionOnSun0 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject &&
                reactionOnSun1 != ReactionOnSunMode.ReceiveOnlySlatViaGroupObject &&
                reactionOnSun1 != ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The height input is offered when any height row, shared or per side, is visible.
            ChangeSunProtectionHeightVisibility = ReceiveSun1And0HeightViaGroupObjectVisibility == Visibility.Visible ||
                ReceiveSun1HeightViaGroupObjectVisibility == Visibility.Visible ||
                ReceiveSun0HeightViaGroupObjectVisibility == Visibility.Visible
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The slat input is offered whenever the height input is, or any slat row is visible,
            // so slat-only on either side shows just the slat input.
            ChangeSunProtectionSlatVisibility = ChangeSunProtectionHeightVisibility == Visibility.Visible ||
                ReceiveSun1And0SlatViaGroupObjectVisibility == Visibility.Visible ||
                ReceiveSun1SlatViaGroupObjectVisibility == Visibility.Visible ||
                ReceiveSun0SlatViaGroupObjectVisibility == Visibility.Visible
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The normal per-side rows hide only when the shared row is shown. The simple-reaction
            // checks below may still collapse them.
            NormalReactionOnSun1HeightVisibility = ReceiveSun1And0HeightViaGroupObjectVisibility == Visibility.Visible
                ? Visibility.Collapsed
                : Visibility.Visible;

            NormalReactionOnSun0HeightVisibility = ReceiveSun1And0HeightViaGroupObjectVisibility == Visibility.Visible
                ? Visibility.Collapsed
                : Visibility.Visible;

            // The slat rows follow the shared slat row rather than the shared height row. They can
            // therefore differ from the height rows, for example with height-and-slat on one side
            // and slat-only on the other.
            NormalReactionOnSun1SlatVisibility = ReceiveSun1And0SlatViaGroupObjectVisibility == Visibility.Visible
                ? Visibility.Collapsed
                : Visibility.Visible;

            NormalReactionOnSun0SlatVisibility = ReceiveSun1And0SlatViaGroupObjectVisibility == Visibility.Visible
                ? Visibility.Collapsed
                : Visibility.Visible;

            // Object value texts show when either side uses a group-object mode or an individual
            // position, the modes that produce percentage values.
            if (reactionOnSun1 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject ||
                reactionOnSun1 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject ||
                reactionOnSun1 == ReactionOnSunMode.IndividualPosition ||
                reactionOnSun0 == ReactionOnSunMode.ReceiveHeightAndSlatViaGroupObject ||
                reactionOnSun0 == ReactionOnSunMode.ReceiveOnlySlatViaGroupObject ||
                reactionOnSun0 == ReactionOnSunMode.IndividualPosition)
            {
                ObjectValueHeightTextVisibility = Visibility.Visible;
                ObjectValueSlatTextVisibility = Visibility.Visible;
            }
            else
            {
                ObjectValueHeightTextVisibility = Visibility.Collapsed;
                ObjectValueSlatTextVisibility = Visibility.Collapsed;
            }

            // For the five simple reactions, the combined sun-1 row replaces its separate height
            // and slat rows, overriding the normal visibilities set above.
            if (reactionOnSun1 == ReactionOnSunMode.Down ||
                reactionOnSun1 == ReactionOnSunMode.NoReaction ||
                reactionOnSun1 == ReactionOnSunMode.SceneAssignment ||
                reactionOnSun1 == ReactionOnSunMode.Stop ||
                reactionOnSun1 == ReactionOnSunMode.Up)
            {
                BothReactionOnSun1HeightAndSlatVisibility = Visibility.Visible;
                NormalReactionOnSun1HeightVisibility = Visibility.Collapsed;
                NormalReactionOnSun1SlatVisibility = Visibility.Collapsed;
            }
            else
            {
                BothReactionOnSun1HeightAndSlatVisibility = Visibility.Collapsed;
            }

            // Same rule for sun 0; for example, sun 1 ReceiveHeightAndSlatViaGroupObject with sun
            // 0 Down leaves only the combined row on the sun-0 side.
            if (reactionOnSun0 == ReactionOnSunMode.Down ||
                reactionOnSun0 == ReactionOnSunMode.NoReaction ||
                reactionOnSun0 == ReactionOnSunMode.SceneAssignment ||
                reactionOnSun0 == ReactionOnSunMode.Stop ||
                reactionOnSun0 == ReactionOnSunMode.Up)
            {
                BothReactionOnSun0HeightAndSlatVisibility = Visibility.Visible;
                NormalReactionOnSun0HeightVisibility = Visibility.Collapsed;
                NormalReactionOnSun0SlatVisibility = Visibility.Collapsed;
            }
            else
            {
                BothReactionOnSun0HeightAndSlatVisibility = Visibility.Collapsed;
            }

            // When both sides use simple reactions, the input fields and object value texts are
            // collapsed. For example, sun 1 Down with sun 0 Up shows only the two combined rows.
            if (BothReactionOnSun1HeightAndSlatVisibility == Visibility.Visible &&
                BothReactionOnSun0HeightAndSlatVisibility == Visibility.Visible)
            {
                ChangeSunProtectionHeightVisibility = Visibility.Collapsed;
                ChangeSunProtectionSlatVisibility = Visibility.Collapsed;
                ObjectValueHeightTextVisibility = Visibility.Collapsed;
                ObjectValueSlatTextVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Initializes the shutter slat control.
        /// </summary>
        void InitializeShutterSlatControl()
        {
            // A new control view model is built on every entry and given this tab as its first
            // argument.
            ControlViewModel = new ShutterViewModel(this, _channelIndex, _shutterService, _shutterTemplateService, _messageBoxService);
        }

        /// <summary>
        /// Initializes the weather safety alarms.
        /// </summary>
        void InitializeWeatherSafetyAlarms()
        {
            // Built after the status and security callbacks were registered; they read this
            // instance once it is assigned.
            WeatherSafetyAlarmsViewModel = new WeatherSafetyAlarmsViewModel(_channelIndex, _shutterService, _shutterTemplateService, _securityService, _messageBoxService);
        }

        /// <summary>
        /// Initializes the scenes.
        /// </summary>
        void InitializeScenes()
        {
            // Cleared first so that re-entering the tab does not append a second copy of the
            // scenes.
            ShadingScenesViewModel.Scenes.Clear();

            var shutterParameters = _shutterService.GetShutterChannelParameters(_channelIndex);

            // With scenes disabled the list stays empty and UpdateScenePositions is not called.
            if (!shutterParameters.IsFunctionScenesEnabled)
                return;

            // The template flag decides whether the template's scene list or the channel's own
            // list is shown.
            if (shutterParameters.UseSceneAssignmentsTemplate)
            {
                var shutterTemplateParameters = _shutterTemplateService.GetShutterTemplateChannelParameters();

                AddShutterScenes(shutterTemplateParameters.Scenes);
            }
            else
            {
                AddShutterScenes(shutterParameters.Scenes);
            }

            // Runs only after the list is filled, so positions are updated for the scenes just
            // added.
            ShadingScenesViewModel.UpdateScenePositions();
        }

        /// <summary>
        /// Adds the shutter scenes.
        /// </summary>
        void AddShutterScenes(List<ShutterScene> shutterScenes)
        {
            // Scenes are numbered from 1 in list order, independent of each scene's assigned
            // number.
            var i = 1;

            foreach (var shutterScene in shutterScenes)
            {
                var scene = shutterScene.AssignScene;
                // Only UseScene == 1 counts as On; any other value, including 0, displays Off.
                var onOff = shutterScene.UseScene == 1 ? LocalizableStrings.Messages["On"].ToString() : LocalizableStrings.Messages["Off"].ToString();
                // SceneDelay is interpreted as seconds, so 90 becomes a TimeSpan of 1 minute 30
                // seconds.
                var timeSpan = TimeSpan.FromSeconds(shutterScene.SceneDelay);
                ShadingScenesViewModel.Scenes.Add(new Scene(i, scene, onOff, timeSpan));
                i++;
            }
        }

        /// <summary>
        /// Requests the opposite of the current status: Inactive sends true, Active sends false.
        /// Status properties change only in the read callbacks, so the new state shows on the next
        /// entry.
        /// </summary>
        private void ToggleAutomaticSunProtection()
        {
            bool result = _shutterService.SetAutomaticSunProtection(_channelIndex, AutomaticSunProtectionStatus == Status.Inactive);

            ShowMessageBox(result);
        }

        private void ToggleAutomaticControlBlocked()
        {
            // Same toggle pattern, driven by AutomaticControlBlockedStatus.
            bool result = _shutterService.SetAutomaticControlBlocked(_channelIndex, AutomaticControlBlockedStatus == Status.Inactive);

            ShowMessageBox(result);
        }

        private void ToggleDirectControlBlocked()
        {
            // Same toggle pattern, driven by DirectControlBlockedStatus.
            bool result = _shutterService.SetDirectControlBlocked(_channelIndex, DirectControlBlockedStatus == Status.Inactive);

            ShowMessageBox(result);
        }

        private void ToggleSun()
        {
            // Same toggle pattern, driven by SunStatus.
            bool result = _shutterService.SetSun(_channelIndex, SunStatus == Status.Inactive);

            ShowMessageBox(result);
        }

        private void WriteObjectValueHeight()
        {
            // CurrentHeightPosition is narrowed to a byte. In C#'s default unchecked context a
            // value outside 0 to 255 wraps, so 256 would be sent as 0.
            bool result = _shutterService.SetHeightForSun(_channelIndex, (byte)CurrentHeightPosition);

            ShowMessageBox(result);
        }

        private void WriteObjectValueSlat()
        {
            // Same narrowing as the height write, applied to CurrentSlatPosition.
            bool result = _shutterService.SetSlatForSun(_channelIndex, (byte)CurrentSlatPosition);

            ShowMessageBox(result);
        }

        /// <summary>
        /// Receives the boolean returned by a write and shows the NotEnabledInEts information only
        /// when it is false; true shows nothing.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString());
        }

        #region Properties

        /// <summary>
        /// Gets or sets the automatic sun protection visibility.
        /// </summary>
        /// <value>
        /// The automatic sun protection visibility.
        /// </value>
        public Visibility AutomaticSunProtectionVisibility
        {
            get { return _automaticSunProtectionVisibility; }
            // Private setter: only InitializeAutomaticSunProtection assigns this. Like every
            // property here, it raises a notification on each assignment, even if the value is
            // unchanged.
            private set
            {
                _automaticSunProtectionVisibility = value;
                OnPropertyChanged(nameof(AutomaticSunProtectionVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the operating mode.
        /// </summary>
        /// <value>
        /// The operating mode.
        /// </value>
        public string OperatingMode
        {
            get { return _operatingMode; }
            // Assigned once per entry from the channel's operating mode.
            private set
            {
                _operatingMode = value;
                OnPropertyChanged(nameof(OperatingMode));
            }
        }

        /// <summary>
        /// Gets or sets the status of the weather safety alarm.
        /// </summary>
        /// <value>
        /// The status of the weather safety alarm.
        /// </value>
        public Status WeatherSafetyAlarm
        {
            get { return _weatherSafetyAlarm; }
            // Assigned only inside the status-of-operation callback, after the alarm statuses have
            // been checked.
            private set
            {
                _weatherSafetyAlarm = value;
                OnPropertyChanged(nameof(WeatherSafetyAlarm));
            }
        }

        /// <summary>
        /// Gets or sets the status of the automatic sun protection.
        /// </summary>
        /// <value>
        /// The status of the automatic sun protection.
        /// </value>
        public Status AutomaticSunProtection
        {
            get { return _automaticSunProtection; }
            private set
            {
                _automaticSunProtection = value;
                OnPropertyChanged(nameof(AutomaticSunProtection));
            }
        }

        /// <summary>
        /// Gets or sets the status of the motor in motion.
        /// </summary>
        /// <value>
        /// The status of the motor in motion.
        /// </value>
        public Status MotorInMotion
        {
            get { return _motorInMotion; }
            private set
            {
                _motorInMotion = value;
                OnPropertyChanged(nameof(MotorInMotion));
            }
        }

        /// <summary>
        /// Gets or sets the status of the manual operation.
        /// </summary>
        /// <value>
        /// The status of the manual operation.
        /// </value>
        public Status StatusManualOperation
        {
            get { return _statusManualOperation; }
            private set
            {
                _statusManualOperation = value;
                OnPropertyChanged(nameof(StatusManualOperation));
            }
        }

        /// <summary>
        /// Gets or sets the internal logic threshold.
        /// </summary>
        /// <value>
        /// The internal logic threshold.
        /// </value>
        public string InternalLogicThreshold
        {
            get { return _internalLogicThreshold; }
            private set
            {
                _internalLogicThreshold = value;
                OnPropertyChanged(nameof(InternalLogicThreshold));
            }
        }

        /// <summary>
        /// Gets or sets the status of the automatic sun protection.
        /// </summary>
        /// <value>
        /// The status of the automatic sun protection.
        /// </value>
        public Status AutomaticSunProtectionStatus
        {
            get { return _automaticSunProtectionStatus; }
            private set
            {
                _automaticSunProtectionStatus = value;
                OnPropertyChanged(nameof(AutomaticSunProtectionStatus));
            }
        }

        /// <summary>
        /// Gets or sets the status of the automatic control blocked.
        /// </summary>
        /// <value>
        /// The status of the automatic control blocked.
        /// </value>
        public Status AutomaticControlBlockedStatus
        {
            get { return _automaticControlBlockedStatus; }
            private set
            {
                _automaticControlBlockedStatus = value;
                OnPropertyChanged(nameof(AutomaticControlBlockedStatus));
            }
        }

        /// <summary>
        /// Gets or sets the status of the direct control blocked.
        /// </summary>
        /// <value>
        /// The status of the direct control blocked.
        /// </value>
        public Status DirectControlBlockedStatus
        {
            get { return _directControlBlockedStatus; }
            private set
            {
                _directControlBlockedStatus = value;
                OnPropertyChanged(nameof(DirectControlBlockedStatus));
            }
        }

        /// <summary>
        /// Gets or sets the status of the sun.
        /// </summary>
        /// <value>
        /// The status of the sun.
        /// </value>
        public Status SunStatus
        {
            get { return _sunStatus; }
            private set
            {
                _sunStatus = value;
                OnPropertyChanged(nameof(SunStatus));
            }
        }

        /// <summary>
        /// Gets or sets the automatic sun protection text.
        /// </summary>
        /// <value>
        /// The automatic sun protection text.
        /// </value>
        public string AutomaticSunProtectionText
        {
            get { return _automaticSunProtectionText; }
            // Public setter, unlike the status properties, but in this class it is only assigned
            // from the status callback next to AutomaticSunProtectionStatus.
            set
            {
                _automaticSunProtectionText = value;
                OnPropertyChanged(nameof(AutomaticSunProtectionText));
            }
        }

        /// <summary>
        /// Gets or sets the automatic control blocked text.
        /// </summary>
        /// <value>
        /// The automatic control blocked text.
        /// </value>
        public string AutomaticControlBlockedText
        {
            get { return _automaticControlBlockedText; }
            set
            {
                _automaticControlBlockedText = value;
                OnPropertyChanged(nameof(AutomaticControlBlockedText));
            }
        }

        /// <summary>
        /// Gets or sets the direct control blocked text.
        /// </summary>
        /// <value>
        /// The direct control blocked text.
        /// </value>
        public string DirectControlBlockedText
        {
            get { return _directControlBlockedText; }
            set
            {
                _directControlBlockedText = value;
                OnPropertyChanged(nameof(DirectControlBlockedText));
            }
        }

        /// <summary>
        /// Gets or sets the sun text.
        /// </summary>
        /// <value>
        /// The sun text.
        /// </value>
        public string SunText
        {
            get { return _sunText; }
            set
            {
                _sunText = value;
                OnPropertyChanged(nameof(SunText));
            }
        }

        /// <summary>
        /// Gets or sets the object value height for sun eq1.
        /// </summary>
        /// <value>
        /// The object value height for sun eq1.
        /// </value>
        public string ObjectValueHeightForSunEq1
        {
            get { return _objectValueHeightForSunEq1; }
            // Assigned either synchronously from the parameters or later from the group-object
            // callback, whichever runs for the current mode.
            private set
            {
                _objectValueHeightForSunEq1 = value;
                OnPropertyChanged(nameof(ObjectValueHeightForSunEq1));
            }
        }

        /// <summary>
        /// Gets or sets the object value height for sun eq0.
        /// </summary>
        /// <value>
        /// The object value height for sun eq0.
        /// </value>
        public string ObjectValueHeightForSunEq0
        {
            get { return _objectValueHeightForSunEq0; }
            private set
            {
                _objectValueHeightForSunEq0 = value;
                OnPropertyChanged(nameof(ObjectValueHeightForSunEq0));
            }
        }

        /// <summary>
        /// Gets or sets the object value slat for sun eq1.
        /// </summary>
        /// <value>
        /// The object value slat for sun eq1.
        /// </value>
        public string ObjectValueSlatForSunEq1
        {
            get { return _objectValueSlatForSunEq1; }
            private set
            {
                _objectValueSlatForSunEq1 = value;
                OnPropertyChanged(nameof(ObjectValueSlatForSunEq1));
            }
        }

        /// <summary>
        /// Gets or sets the object value slat for sun eq0.
        /// </summary>
        /// <value>
        /// The object value slat for sun eq0.
        /// </value>
        public string ObjectValueSlatForSunEq0
        {
            get { return _objectValueSlatForSunEq0; }
            private set
            {
                _objectValueSlatForSunEq0 = value;
                OnPropertyChanged(nameof(ObjectValueSlatForSunEq0));
            }
        }

        /// <summary>
        /// Gets or sets the height of the change sun protection.
        /// </summary>
        /// <value>
        /// The height of the change sun protection.
        /// </value>
        public Visibility ChangeSunProtectionHeightVisibility
        {
            get { return _changeSunProtectionHeightVisibility; }
            // Can be collapsed twice within one SetAutomaticSunProtectionVisibilities call; each
            // assignment raises a notification.
            private set
            {
                _changeSunProtectionHeightVisibility = value;
                OnPropertyChanged(nameof(ChangeSunProtectionHeightVisibility));
            }
        }

        /// <summary>
        /// Gets or sets ReceiveSun1And0HeightViaGroupObject Visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ReceiveSun1And0HeightViaGroupObjectVisibility
        {
            get { return _receiveSun1And0HeightViaGroupObjectVisibility; }
            // Read back through this getter by later assignments in
            // SetAutomaticSunProtectionVisibilities, so it must be set before them.
            private set
            {
                _receiveSun1And0HeightViaGroupObjectVisibility = value;
                OnPropertyChanged(nameof(ReceiveSun1And0HeightViaGroupObjectVisibility));
            }
        }

        /// <summary>
        /// Gets or sets ReceiveSun1HeightViaGroupObject visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ReceiveSun1HeightViaGroupObjectVisibility
        {
            get { return _receiveSun1HeightViaGroupObjectVisibility; }
            private set
            {
                _receiveSun1HeightViaGroupObjectVisibility = value;
                OnPropertyChanged(nameof(ReceiveSun1HeightViaGroupObjectVisibility));
            }
        }

        /// <summary>
        /// Gets or sets ReceiveSun0HeightViaGroupObject Visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ReceiveSun0HeightViaGroupObjectVisibility
        {
            get { return _receiveSun0HeightViaGroupObjectVisibility; }
            private set
            {
                _receiveSun0HeightViaGroupObjectVisibility = value;
                OnPropertyChanged(nameof(ReceiveSun0HeightViaGroupObjectVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the change sun protection slat visibility.
        /// </summary>
        /// <value>
        /// The change sun protection slat visibility.
        /// </value>
        public Visibility ChangeSunProtectionSlatVisibility
        {
            get { return _changeSunProtectionSlatVisibility; }
            private set
            {
                _changeSunProtectionSlatVisibility = value;
                OnPropertyChanged(nameof(ChangeSunProtectionSlatVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ReceiveSun1And0SlatViaGroupObjectVisibility
        {
            get { return _receiveSun1And0SlatViaGroupObjectVisibility; }
            private set
            {
                _receiveSun1And0SlatViaGroupObjectVisibility = value;
                OnPropertyChanged(nameof(ReceiveSun1And0SlatViaGroupObjectVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ReceiveSun1SlatViaGroupObjectVisibility
        {
            get { return _receiveSun1SlatViaGroupObjectVisibility; }
            private set
            {
                _receiveSun1SlatViaGroupObjectVisibility = value;
                OnPropertyChanged(nameof(ReceiveSun1SlatViaGroupObjectVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ReceiveSun0SlatViaGroupObjectVisibility
        {
            get { return _receiveSun0SlatViaGroupObjectVisibility; }
            private set
            {
                _receiveSun0SlatViaGroupObjectVisibility = value;
                OnPropertyChanged(nameof(ReceiveSun0SlatViaGroupObjectVisibility));
            }
        }

        /// <summary>
        /// Gets or sets height1 for sun visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility NormalReactionOnSun1HeightVisibility
        {
            get { return _normalReactionOnSun1HeightVisibility; }
            // May be set Visible and then Collapsed within one visibility update when sun 1 uses a
            // simple reaction.
            private set
            {
                _normalReactionOnSun1HeightVisibility = value;
                OnPropertyChanged(nameof(NormalReactionOnSun1HeightVisibility));
            }
        }

        /// <summary>
        /// Gets or sets height0 for sun visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility NormalReactionOnSun0HeightVisibility
        {
            get { return _normalReactionOnSun0HeightVisibility; }
            private set
            {
                _normalReactionOnSun0HeightVisibility = value;
                OnPropertyChanged(nameof(NormalReactionOnSun0HeightVisibility));
            }
        }

        /// <summary>
        /// Gets or sets slat1 for sun visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility NormalReactionOnSun1SlatVisibility
        {
            get { return _normalReactionOnSun1SlatVisibility; }
            private set
            {
                _normalReactionOnSun1SlatVisibility = value;
                OnPropertyChanged(nameof(NormalReactionOnSun1SlatVisibility));
            }
        }

        /// <summary>
        /// Gets or sets slat0 for sun visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility NormalReactionOnSun0SlatVisibility
        {
            get { return _normalReactionOnSun0SlatVisibility; }
            private set
            {
                _normalReactionOnSun0SlatVisibility = value;
                OnPropertyChanged(nameof(NormalReactionOnSun0SlatVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ObjectValueHeightTextVisibility
        {
            get { return _objectValueHeightTextVisibility; }
            private set
            {
                _objectValueHeightTextVisibility = value;
                OnPropertyChanged(nameof(ObjectValueHeightTextVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility ObjectValueSlatTextVisibility
        {
            get { return _objectValueSlatTextVisibility; }
            private set
            {
                _objectValueSlatTextVisibility = value;
                OnPropertyChanged(nameof(ObjectValueSlatTextVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility BothReactionOnSun1HeightAndSlatVisibility
        {
            get { return _bothReactionOnSun1HeightAndSlatVisibility; }
            private set
            {
                _bothReactionOnSun1HeightAndSlatVisibility = value;
                OnPropertyChanged(nameof(BothReactionOnSun1HeightAndSlatVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility BothReactionOnSun0HeightAndSlatVisibility
        {
            get { return _bothReactionOnSun0HeightAndSlatVisibility; }
            private set
            {
                _bothReactionOnSun0HeightAndSlatVisibility = value;
                OnPropertyChanged(nameof(BothReactionOnSun0HeightAndSlatVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the current height position.
        /// </summary>
        /// <value>
        /// The current height position.
        /// </value>
        public int CurrentHeightPosition
        {
            get { return _currentHeightPosition; }
            // Public setter written by the view's binding; WriteObjectValueHeight reads the value
            // at the moment the command runs.
            set
            {
                _currentHeightPosition = value;
                OnPropertyChanged(nameof(CurrentHeightPosition));
            }
        }

        /// <summary>
        /// Gets or sets the current slat position.
        /// </summary>
        /// <value>
        /// The current slat position.
        /// </value>
        public int CurrentSlatPosition
        {
            get { return _currentSlatPosition; }
            // Public setter written by the view's binding; WriteObjectValueSlat reads the value at
            // the moment the command runs.
            set
            {
                _currentSlatPosition = value;
                OnPropertyChanged(nameof(CurrentSlatPosition));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is not read-only mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is not read-only mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotReadOnlyMode
        {
            get { return _isNotReadOnlyMode; }
            // Set from OnSwitchToReadWriteEvent to the same value as IsEnabled.
            set
            {
                _isNotReadOnlyMode = value;
                OnPropertyChanged(nameof(IsNotReadOnlyMode));
            }
        }

        /// <summary>
        /// Gets or sets the weather safety alarms visibility.
        /// </summary>
        /// <value>
        /// The weather safety alarms visibility.
        /// </value>
        public Visibility WeatherSafetyAlarmsVisibility
        {
            get { return _weatherSafetyAlarmsVisibility; }
            // Set once per entry in InitializeSecuritySettings from whether any alarm item was
            // created.
            private set
            {
                _weatherSafetyAlarmsVisibility = value;
                OnPropertyChanged(nameof(WeatherSafetyAlarmsVisibility));
            }
        }

        #endregion

    }
}
