/*
 * A DALI gateway as the DALI tabs use it: its outputs with their ballasts and groups, the commands
 * that select, switch, address and group ballasts, the cyclic reads that keep the tabs up to date,
 * and the events that hand the answers of those reads to the view models.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Extension.DALI.Communication;
using Extension.DALI.Devices;
using Extension.DALI.Events;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace Extension.DALI.Interfaces
{
    public interface IDaliDevice : IReportableDaliDevice
    {
        #region Properties

        DeviceCapabilities Capabilities { get; }

        /// <summary>
        /// Output index kept as a byte; the commands below take it as their channel argument.
        /// </summary>
        byte RecentlySelectedOutput { get; set; }

        /// <summary>
        /// Raw byte level; the byte-backed BrightnessLevelSelected values can be cast straight into
        /// it.
        /// </summary>
        byte BrightnessSelected { get; set; }

        /// <summary>
        /// Raw byte level; BrightnessLevelUnselected is byte-backed too and adds 253, which
        /// BrightnessLevelSelected lacks.
        /// </summary>
        byte BrightnessUnselected { get; set; }

        byte FadeTime { get; set; }

        byte FlashingPeriod { get; set; }

        /// <summary>
        /// Both RAM figures stay 0 when the gateway's answer was shorter than five bytes, so 0
        /// means "not read" as well as "none".
        /// </summary>
        DeviceInfoStatus DeviceInfoStatus { get; }

        #endregion

        #region Events

        event EventHandler<CommunicationEvent> UsedAddressesRead;
        event EventHandler<CommunicationEvent> LampFailuresRead;
        event EventHandler<CommunicationEvent> SlaveFailuresRead;
        event EventHandler<CommunicationEvent> SlaveCompareRead;
        event EventHandler<CommunicationEvent> SlaveConflictsRead;
        event EventHandler<CommunicationEvent> SlavesOnOffRead;
        event EventHandler<CommunicationEvent> FramingErrorsRead;
        event EventHandler<CommunicationEvent> EmergencyCapableRead;
        event EventHandler<CommunicationEvent> ColorControlCapableRead;
        /// <summary>
        /// Unlike the other read events, this one passes the raw Response rather than parsed event
        /// data.
        /// </summary>
        event EventHandler<Response> ColorConfiguredBallastsRead;
        event EventHandler<ChannelStatus> ChannelStatusRead;
        event EventHandler<NameReadEventArgs> NameRead;
        event EventHandler<LevelsEventsArgs> LevelsRead;
        event EventHandler<StatusesEventArgs> DeviceStatusRead;
        event EventHandler<StatusesEventArgs> GroupStatusRead;
        event EventHandler<EmergencyLevelEventArgs> EmergenycLevelsRead;
        event EventHandler<EmergencyTestStatusEventArgs> EmergencyTestStatusRead;
        event EventHandler<EmergencyTestResultEventArgs> EmergencyTestResultRead;
        event EventHandler<EmergencyCapabilitiesEventArgs> EmergencyCapabilitiesRead;
        event EventHandler<GroupAction> GroupChangedEvent;
        /// <summary>
        /// Passes a single byte rather than event data.
        /// </summary>
        event EventHandler<byte> GroupConflictsResolved;
        event EventHandler<MonitoringFlagSetForChannel> MonitoringFlagSetForChannel;
        event EventHandler<BallastConfigurationChangedEventArgs> SlaveConfigurationChanged;
        event EventHandler<BallastSwappedEventArgs> BallastSwappedEvent;
        /// <summary>
        /// RawSlaveTypes is a bit mask, so test bits: a mask of 0x0102 has bits 1 and 8 set, an
        /// emergency device with colour control.
        /// </summary>
        event EventHandler<SlaveTypeConfiguration> SlaveTypeRead;

        #endregion

        #region Reading

        /// <summary>
        /// Takes the output first, then the group index, the same order as the channel-first
        /// commands below.
        /// </summary>
        DaliGroup GetGroup(byte output, byte groupIndex);

        bool HasConfigurationRead(byte channel, byte device);

        void ReadMissingSlaveConfiguration(byte channel, byte device);

        void ReadSlaveDeviceType(byte channel, byte device);

        IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting();

        void RefreshAll(byte channel);

        void RefreshAfterResetingBallast(byte channel);

        /// <summary>
        /// The extra operations are optional; passing none (null) schedules only the regular
        /// refresh.
        /// </summary>
        void ScheduleCyclicRefreshOfDaliOutputData(byte channel, IEnumerable<IOperation> operationsToBeScheduledAsFirst = null);

        void ScheduleCyclicRefreshOfOverviewData(byte outputIndex);

        void ScheduleCyclicRefreshOfEmergencyDevices(byte channel);

        void DisplayHelp(HelpPage helpPage, IHelpDisplayer helpDisplayer);

        #endregion

        #region Commands

        void SetDimmingMode(byte fadeTime, byte flashingPeriod, DimmingMode dimmingMode);

        /// <summary>
        /// Unlike SetDimmingMode, this also takes both brightness levels and the emergency
        /// converter flag (0 or 1); by default it does not wait for an acknowledge.
        /// </summary>
        void ApplySetDimmingModeRequest(byte brightnessSelected, byte brightnessUnselected, byte fadeTime, byte flashingPeriod, DimmingMode dimmingMode, EmergencyConverters emergencyConverters, bool waitForAcknowledge = false);

        void SetCentralValue(byte value);

        /// <summary>
        /// groupOrDevice decides whether index names a group or a single ballast;
        /// setLevelOrSwitchMode picks between setting a level and switching.
        /// </summary>
        void SetBrightness(byte channel, byte index, GroupOrDevice groupOrDevice, byte level, SetLevelOrSwitchMode setLevelOrSwitchMode);

        void SetGroupLevel(byte channel, byte group, byte level);

        /// <summary>
        /// The ballasts to switch are given as a byte array mask rather than a single index.
        /// </summary>
        void SwitchOnOffBallasts(byte channel, byte[] mask);

        void SendBroadcastTelegram(byte channel, byte level);

        void SelectAddress(byte channel, byte device);

        void SelectGroup(byte channel, byte group);

        void DeselectChannel(byte channel);

        /// <summary>
        /// The only command here that returns a Task, so callers can await the address switch
        /// before going on.
        /// </summary>
        Task SwitchAddress(byte channel, byte source, byte target);

        void AddToGroup(byte channel, byte device, byte group);

        void RemoveFromGroup(byte channel, byte device, byte group);

        void ResetBallast(byte channel, byte device);

        /// <summary>
        /// By default it returns without waiting for the reset to finish; pass true to wait.
        /// </summary>
        void ResetAllBallasts(byte channel, bool waitForReset = false);

        void StartNewAddressing(byte channel);

        /// <summary>
        /// setOrClearMonitoringFlag is passed on with the search; by default the call does not wait
        /// until the search completes.
        /// </summary>
        void SearchSlaves(byte channel, bool setOrClearMonitoringFlag, bool waitUntilCompleted = false);

        void ResolveConflicts(byte channel, SolutionMode solutionMode);

        void ToggleAdditionalFunction(byte channel, byte itemIndex, GroupOrDevice groupOrDevice, bool onOrOff);

        void ToggleStaircaseFunction(byte channel, byte groupIndex, bool onOrOff);

        void ToggleDaliPage(byte channel, bool activate);

        void ToggleConfigurationMode(byte channel, bool activate);

        void ToggleMonitoringForSingleBallast(byte channel, byte device, bool monitor);

        void TriggerEmergencyTest(byte channel, byte device, EmergencyTestType emergencyTestType);

        void SetEmergencyLevel(byte channel, byte device, byte level);

        /// <summary>
        /// The hours are a ushort, so the largest value that can be set is 65535.
        /// </summary>
        void SetOperatigHours(byte channel, byte index, GroupOrDevice groupOrDevice, ushort numberOfHours);

        void AcknowledgeFault(byte channel);

        void SavePersistentVariables(byte channel);

        /// <summary>
        /// ResetMode defines only ConverterReset (1), so that is the one reset this call can ask
        /// for.
        /// </summary>
        void BroadcastConverterIdentification(byte channel, byte address, ResetMode resetMode);

        #endregion
    }
}
