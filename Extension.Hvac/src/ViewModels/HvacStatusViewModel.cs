/*
 * Status tab for a single channel of a heating or cooling device. The constructor fixes which
 * sections are visible from the channel's configuration and subscribes to the device's status
 * events. Each handler ignores other channels and maps its flags to Status values for binding.
 * OnEnter, called when the tab is shown, switches the device's monitoring to this channel.
 * Monitoring must be started there, because handlers only receive events for whatever the device
 * is currently polling.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;
using Extension.Hvac.ViewModels.Properties;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace Extension.Hvac.ViewModels;

public class HvacStatusViewModel : TabItemViewModelBase
{
    private string _deviceFunctionRendered;
    private string _temperature;
    private string _actuatingValue;
    private Status _purgeStatus;
    private Status _forcedOperationStatus;
    private Status _dewPointStatus;
    private Status _levelSensorStatus;
    private Status _windowOpenStatus;
    private Status _automaticOperationStatus;
    private Status _operatingModeCylicalState;
    private Status _heatingCoolingModeCyclicalState;
    private Status _windowStatusCyclicalState;
    private Status _dewPointCyclicalState;
    private Status _levelSensorCyclicalState;
    /// <summary>
    /// One entry per configured valve, holding the latest purge flag reported for that valve index.
    /// The shown PurgeStatus is the OR of all entries.
    /// </summary>
    private readonly List<bool> _purgeStatuses;
    /// <summary>
    /// Same layout as _purgeStatuses, for the forced-behaviour flag of each valve.
    /// </summary>
    private readonly List<bool> _forcedOperationStatuses;
    private readonly IHelpDisplayer _helpDisplayer;

    
    public byte Channel { get; }
    public IHvacDevice Device { get; }
    public DeviceFunction DeviceFunction { get; }
    public IHvacChannelConfiguration ChannelConfiguration { get; }
    public HeatingOrCoolingProperties HeatingOrCoolingProperties { get; }
    public Visibility DewPointAlertVisibility { get; }
    public Visibility LevelSensorVisibility { get; }
    public Visibility WindowOpenVisibility { get; }
    public Visibility NoAlertsInformationVisibility { get; }
	
    public Visibility OperatingModeValueMonitoringStatusVisibility { get; }
    public Visibility HeatingCoolingMonitoringStatusVisibility { get; }
    public Visibility WindowContactMonitoringStatusVisibility { get; }
    public Visibility DewPointMonitoringStatusVisibility { get; }
    public Visibility LevelSensorMonitoringStatusVisibility { get; }
    public Visibility NoMonitoringMessageVisibility { get; }

    public Status CyclicalMonitoring { get; }

    public Status AutomaticOperationStatus
    {
        get => _automaticOperationStatus;
        private set
        {
            _automaticOperationStatus = value;
            OnPropertyChanged(nameof(AutomaticOperationStatus));
        }
    }
    public Status OperatingModeCyclicalState
    {
        get => _operatingModeCylicalState;
        private set
        {
            _operatingModeCylicalState = value;
            OnPropertyChanged(nameof(OperatingModeCyclicalState));
        }
    }
    
    public Status HeatingCoolingModeCyclicalState
    {
        get => _heatingCoolingModeCyclicalState;
        private set
        {
            _heatingCoolingModeCyclicalState = value;
            OnPropertyChanged(nameof(HeatingCoolingModeCyclicalState));
        }
    }
    
    public Status WindowStatusCyclicalState
    {
        get => _windowStatusCyclicalState;
        private set
        {
            _windowStatusCyclicalState = value;
            OnPropertyChanged(nameof(WindowStatusCyclicalState));
        }
    }
    
    public Status DewPointCyclicalState
    {
        get => _dewPointCyclicalState;
        private set
        {
            _dewPointCyclicalState = value;
            OnPropertyChanged(nameof(DewPointCyclicalState));
        }
    }
    
    public Status LevelSensorCyclicalState
    {
        get => _levelSensorCyclicalState;
        private set
        {
            _levelSensorCyclicalState = value;
            OnPropertyChanged(nameof(LevelSensorCyclicalState));
        }
    }

    public Status PurgeStatus
    {
        get => _purgeStatus;
        private set
        {
            _purgeStatus = value;
            OnPropertyChanged(nameof(PurgeStatus));
        }
    }

    public Status ForcedOperationStatus
    {
        get => _forcedOperationStatus;
        private set
        {
            _forcedOperationStatus = value;
            OnPropertyChanged(nameof(ForcedOperationStatus));
        }
    }

    public Status DewPointStatus
    {
        get => _dewPointStatus;
        private set
        {
            _dewPointStatus = value;
            OnPropertyChanged(nameof(DewPointStatus));
        }
    }
    
    public Status LevelSensorStatus
    {
        get => _levelSensorStatus;
        private set
        {
            _levelSensorStatus = value;
            OnPropertyChanged(nameof(LevelSensorStatus));
        }
    }
    
    public Status WindowOpenStatus
    {
        get => _windowOpenStatus;
        private set
        {
            _windowOpenStatus = value;
            OnPropertyChanged(nameof(WindowOpenStatus));
        }
    }

    public string DeviceFunctionRendered
    {
        get => _deviceFunctionRendered;
        private set
        {
            _deviceFunctionRendered = value;
            OnPropertyChanged(nameof(DeviceFunctionRendered));
        }
    }

    public string Temperature
    {
        get => _temperature;
        private set
        {
            _temperature = value;
            OnPropertyChanged(nameof(Temperature));
        }
    }

    public string ActuatingValue
    {
        get => _actuatingValue;
        private set
        {
            _actuatingValue = value;
            OnPropertyChanged(nameof(ActuatingValue));
        }
    }


    /// <summary>
    /// Collapsed when the channel has no fan. It is set only in the constructor and raises no
    /// change notification.
    /// </summary>
    public Visibility FanAutomaticVisibility { get; private set; }
    public Visibility CurrentRoomTemperatureVisibility { get; private set; }

    public HvacStatusViewModel(byte channel, IHvacDevice hvacDevice, IHelpDisplayer helpDisplayer, bool hasFan = true)
    {
        // Visibilities are computed once in the constructor, so a configuration change needs a new
        // view model to show up.
        FanAutomaticVisibility = hasFan ? Visibility.Visible : Visibility.Collapsed;
        Channel = channel;
        Device = hvacDevice;
        ChannelConfiguration = hvacDevice.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel);
        _helpDisplayer = helpDisplayer;
        DeviceFunction = ChannelConfiguration.Application.DeviceFunction;
        CurrentRoomTemperatureVisibility = DeviceFunction == DeviceFunction.ControllerDevice
            ? Visibility.Visible
            : Visibility.Collapsed;
        try
        {
            // An unknown or unlocalized device function throws on lookup, and the tab then shows
            // "?" instead of failing to build.
            DeviceFunctionRendered =
                LocalizableStrings.Messages[DeviceFunction.ToString()].ToString();
        }
        catch
        {
            DeviceFunctionRendered = "?";
        }

        WindowOpenVisibility = ChannelConfiguration.Application.WindowStatusMonitoring == 0
            ? Visibility.Collapsed
            : Visibility.Visible;
        LevelSensorVisibility = ChannelConfiguration.Application.LevelStatusMonitoring == 0
            ? Visibility.Collapsed
            : Visibility.Visible;
        DewPointAlertVisibility = ChannelConfiguration.Application.DewPointMonitoring == 0
            ? Visibility.Collapsed
            : Visibility.Visible;
        // The "no alerts" note considers only level and dew-point monitoring, so it can be shown
        // while the window alert is visible.
        NoAlertsInformationVisibility = ChannelConfiguration.Application.LevelStatusMonitoring == 0 &&
                                        ChannelConfiguration.Application.DewPointMonitoring == 0
            ? Visibility.Visible
            : Visibility.Collapsed;
        Caption = LocalizableStrings.Messages["Status"].ToString();
        HeatingOrCoolingProperties = new HeatingOrCoolingProperties(channel, hvacDevice);

        ActuatingValue = "100 %";
        // Safe marks cyclic monitoring as enabled in the configuration, and None marks it off.
        // This value is fixed for the life of the tab.
        CyclicalMonitoring = hvacDevice.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).Device.CyclicalMonitoring
            ? Status.Safe
            : Status.None;
        // The lists are sized from the valve configuration so that the valve index in each
        // ValveStatus event can index them directly. An index at or beyond Size throws
        // ArgumentOutOfRangeException in the handler.
        _purgeStatuses = new List<bool>(Enumerable.Repeat(false, ChannelConfiguration.ValvesConfigurations.Size));
        _forcedOperationStatuses = new List<bool>(Enumerable.Repeat(false, ChannelConfiguration.ValvesConfigurations.Size));
        
        // Subscriptions are made before OnEnter starts monitoring, so the first status events
        // after entering the tab are not missed.
        Device.RtcSetpointAndModeInfoReceived += DeviceRtcSetpointAndModeInfoReceived;
        Device.ValveStatusReceived += DeviceValveStatusReceived;
        Device.CyclicalMonitoringStateReceived += DeviceCyclicalMonitoringStateReceived;
        Device.ActuatingValuesReceived += DeviceActuatingValuesReceived;
        Device.FanStatusReceived += DeviceFanStatusReceived;

        OperatingModeValueMonitoringStatusVisibility = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel)
                                                       .Device.OperatingModeMonitoringEnabled
            ? Visibility.Visible
            : Visibility.Collapsed;

        HeatingCoolingMonitoringStatusVisibility = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel)
                                                       .Device.HeatingCoolingMonitoringEnabled
            ? Visibility.Visible
            : Visibility.Collapsed;

        
        // Window, dew-point and level monitoring status is shown only for the heating-cooling
        // function. Other functions always collapse these three rows.
        if (DeviceFunction == DeviceFunction.ControllerDevice)
        {
            WindowContactMonitoringStatusVisibility =
                Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel)
                    .Device.WindowContactMonitoringEnabled
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            DewPointMonitoringStatusVisibility = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel)
                                                     .Device.DewPointMonitoringEnabled
                ? Visibility.Visible
                : Visibility.Collapsed;
            LevelSensorMonitoringStatusVisibility = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel)
                                                        .Device.LevelSensorMonitoringEnabled
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
        else
        {
            WindowContactMonitoringStatusVisibility = Visibility.Collapsed;
            DewPointMonitoringStatusVisibility = Visibility.Collapsed;
            LevelSensorMonitoringStatusVisibility = Visibility.Collapsed;
        }

        // The "no monitoring" message appears only when every one of the five monitoring rows is
        // collapsed.
        if (OperatingModeValueMonitoringStatusVisibility == Visibility.Collapsed &&
            HeatingCoolingMonitoringStatusVisibility == Visibility.Collapsed &&
            WindowContactMonitoringStatusVisibility == Visibility.Collapsed &&
            DewPointMonitoringStatusVisibility == Visibility.Collapsed &&
            LevelSensorMonitoringStatusVisibility == Visibility.Collapsed)
        {
            NoMonitoringMessageVisibility = Visibility.Visible;
        }
        else
        {
            NoMonitoringMessageVisibility = Visibility.Collapsed;
        }
    }

    private void DeviceFanStatusReceived(object sender, FanStatus e)
    {
        if (e.Channel != Channel)
            return;
        // A fan in manual mode shows as None rather than as a fault.
        AutomaticOperationStatus = e.Automatic ? Status.Safe : Status.None;
    }

    private void DeviceActuatingValuesReceived(object sender, ActuatingValues e)
    {
        if (e.Channel != Channel)
            return;
        // An open window is shown as a fault, and level and dew-point alarms as warnings. A false
        // flag clears its indicator.
        WindowOpenStatus  = e.WindowOpen ? Status.Fault : Status.None;
        LevelSensorStatus = e.LevelAlarm ? Status.Warning : Status.None;
        DewPointStatus    = e.DevPointAlaram ? Status.Warning : Status.None;
    }
    
    private void DeviceCyclicalMonitoringStateReceived(object sender, CyclicalMonitoringState e)
    {
        if (e.Channel != Channel)
            return;
        // Each flag marks a monitored value that was not received within its cycle, shown as a
        // fault, and a cleared flag resets the indicator to None.
        OperatingModeCyclicalState       = e.OperatingModeOrActuatingValue ? Status.Fault : Status.None;
        WindowStatusCyclicalState = e.WindowContact ? Status.Fault : Status.None;
        LevelSensorCyclicalState       = e.LevelSensor ? Status.Fault : Status.None;
        DewPointCyclicalState   = e.DewPoint ? Status.Fault : Status.None;
        HeatingCoolingModeCyclicalState   = e.HeatingCoolingMode ? Status.Fault : Status.None;
    }

    private void DeviceValveStatusReceived(object sender, ValveStatus e)
    {
        if (e.Channel != Channel)
            return;
        // The flags are kept per valve, so one valve reporting false cannot clear an alarm still
        // active on another valve. With three valves where only valve 2 is purging, PurgeStatus
        // stays Fault until valve 2 reports false.
        _purgeStatuses[(int)e.ValveIndex] = e.PurgeStatusActive;
        _forcedOperationStatuses[(int)e.ValveIndex] = e.ForcedBehaviorActive;
        PurgeStatus = _purgeStatuses.Any(b => b)
            ? Status.Fault
            : Status.None;
        ForcedOperationStatus = _forcedOperationStatuses.Any(b => b) ? Status.Fault : Status.None;
    }

    private void DeviceRtcSetpointAndModeInfoReceived(object sender, RtcSetpointAndModeInfo e)
    {
        if (e.Channel != Channel)
            return;
        // The device supplies the display text directly, so no unit conversion happens here.
        Temperature = e.CurrentRoomTemperatureUserFriendly;
    }

    public override void OnEnter()
    {
        _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.Hvac.Help.HelpStatus.html"));
        
        // Existing monitoring is stopped before the requests for this channel are issued, so the
        // device only polls the channel on screen.
        Device.CurrentlySelectedChannelForRefresh = Channel;
        Device.StopMonitoring();
        Device.StartMonitoringRtcSetPointAndMode(Channel);
        Device.StartMonitoringCyclialMonitoringStatus(Channel);
        Device.StartMonitoringActuatingValues(Channel, 0);
        Device.StartMonitoringFan(Channel, 0);
        var channelConfiguration = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel);
        // The index counts disabled valves as well, so it keeps matching valve positions in the
        // configuration and in _purgeStatuses. With valves [enabled, disabled, enabled],
        // monitoring starts for indexes 0 and 2.
        byte valveIndex = 0;
        foreach (var valvesConfiguration in channelConfiguration.ValvesConfigurations.ValvesConfigurations)
        {
            if (!valvesConfiguration.IsEnabled)
            {
                ++valveIndex;
                continue;
            }
            Device.StartMonitoringValve(Channel, valveIndex++);
        }
    }
}
