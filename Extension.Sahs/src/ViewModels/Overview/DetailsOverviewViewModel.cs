/*
 * Builds a per-output status table for a device whose outputs can be configured as switching
 * channels, shutter channels or deactivated, and keeps that table current as data arrives. The
 * constructor resolves five services, subscribes to their bulk-read events and starts reads of
 * security, weather-alarm and load-shedding data. Each event handler caches the received channel
 * values in a dictionary keyed by the event's part number, then finds the rows it owns by their
 * localized header text and refreshes them. AddRows creates those rows, each holding a getter that
 * decodes the cached bytes into a Status or text for one output. OnLeave detaches the handlers,
 * and RemoveRows sets Rows to null so later callbacks have no rows to update.
 */
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Status = lanleLor.Base.Status;

namespace Extension.Elvotix.ViewModels.Overview
{
    using Shutter = Extension.Elvotix.Model.Shutter;

    public class DetailsOverviewViewModel : OverviewViewModelBase
    {
        /// <summary>
        /// Service references are resolved once in the constructor from the parameter-service
        /// container and kept for the lifetime of the view model, because the getters call them
        /// again on every refresh to read channel and security parameters.
        /// </summary>
        private readonly ISwitchingService _switchingService;
        private readonly IShutterService _shutterService;
        private readonly IShutterTemplateService _shutterTemplateService;
        private readonly ISecurityService _securityService;
        private readonly ISahDeviceService _sahDeviceService;


        /// <summary>
        /// Five weather-alarm status bytes, set by the weather-safety callback after the four
        /// leading bytes are dropped: index 0 to 2 are wind alarms 1 to 3, index 3 is rain and
        /// index 4 is frost. It stays null until that callback runs, and the wind, rain and frost
        /// getters return Status.Invalid while it is null.
        /// </summary>
        private byte[] _weatherSafetyAlarmsData;
        /// <summary>
        /// Each of the following caches maps an event part number to the channel values that part
        /// carried, so a later event for the same part replaces only that part's list. Getters
        /// flatten all parts with SelectMany and take the first entry whose ChannelIndex matches.
        /// Mask 1 decides whether an alarm bit is reported as Info.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _weatherSafetyAlarmsMask1Dictionary;
        /// <summary>
        /// Second mask, checked only when the same bit in mask 1 is clear; a set bit here makes the
        /// forced-operation or blocking getter return Status.Mixed.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _weatherSafetyAlarmsMask2Dictionary;
        /// <summary>
        /// Sun-protection byte per shutter channel; bit 1 feeds the automatic-control-blocked row,
        /// bit 4 the direct-control-blocked row and bit 2 the sun row.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _sunProtectionStatusesDictionary;
        /// <summary>
        /// Raw blind height per shutter channel, rendered to text and also converted into the upper
        /// and lower end-position statuses.
        /// </summary>
        private Dictionary<int, List<IChannelValue<ushort>>> _blindPositionsDictionary;
        /// <summary>
        /// Raw slat position per shutter channel; its rendering also depends on the channel's
        /// operating mode.
        /// </summary>
        private Dictionary<int, List<IChannelValue<ushort>>> _slatPositionsDictionary;
        /// <summary>
        /// Operation byte per shutter channel, filled by the shutter service; bits 0 and 1 mean the
        /// motor is moving, and bit 2 is read by GetPriorityOverrideActive. It is separate from the
        /// switching operation cache declared below.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _statuesOfOperationDictionary;
        /// <summary>
        /// Switching contact byte per switching channel; the contact row shows On only when the
        /// byte equals exactly 1.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _switchingStatusesDictionary;
        /// <summary>
        /// Operation byte per switching channel, filled by the switching service; bit 5 drives the
        /// PermamentOn row.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _statusesOfOperationDictionary;
        /// <summary>
        /// Load-shedding byte per switching channel; the stage number is kept in the upper four
        /// bits.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _loadSheddingStagesDictionary;
        /// <summary>
        /// Time-function flag per switching channel; a value of exactly 1 means blocked via object.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _timeFunctionEnabledsDictionary;
        /// <summary>
        /// Priority byte array per switching channel. Safety, forced-operation, blocking and
        /// load-shedding getters decode its last four bytes, and GetPriorityOverrideActive reads
        /// the third-last and second-last bytes.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte[]>>> _switchingPrioritiesDictionary;

        /// <summary>
        /// Caches are created first and services resolved second, so that no handler subscribed
        /// below can run against a null dictionary or service.
        /// </summary>
        public DetailsOverviewViewModel(SasDevice device, ISahParameterServices parameterServices) : base(device)
        {
            // Every cache starts empty, so each getter reports Status.Invalid, or Unavailable for
            // the position texts, until the first event for that channel has been received.
            _statusesOfOperationDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _loadSheddingStagesDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _timeFunctionEnabledsDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _switchingStatusesDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _weatherSafetyAlarmsMask1Dictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _weatherSafetyAlarmsMask2Dictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _sunProtectionStatusesDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _blindPositionsDictionary = new Dictionary<int, List<IChannelValue<ushort>>>();
            _slatPositionsDictionary = new Dictionary<int, List<IChannelValue<ushort>>>();
            _statuesOfOperationDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
            _switchingPrioritiesDictionary = new Dictionary<int, List<IChannelValue<byte[]>>>();

            // GetService is resolved per interface; all five references are used by the
            // subscriptions and callbacks that follow.
            _switchingService = parameterServices.GetService<ISwitchingService>();
            _shutterService = parameterServices.GetService<IShutterService>();
            _shutterTemplateService = parameterServices.GetService<IShutterTemplateService>();
            _securityService = parameterServices.GetService<ISecurityService>();
            _sahDeviceService = parameterServices.GetService<ISahDeviceService>();


            // Eleven handlers are attached here, and OnLeave detaches the same eleven; a handler
            // added here without a matching removal there would keep this instance attached to the
            // service.
            _shutterService.ReadAllBlindsPositionEvent += ShutterService_ReadAllBlindPosition;
            _shutterService.ReadAllSlatsPositionEvent += ShutterService_ReadAllSlatsPositionEvent;
            _shutterService.ReadAllSlatusesOfOperationEvent += ShutterService_ReadAllSlatusesOfOperationEvent;
            _switchingService.ReadAllSwitchingStatusEvent += SwitchingService_ReadAllSwitchingStatusEvent;
            _shutterService.ReadAllWeatherSafetyAlarmsMask1Event += ShutterService_ReadAllWeatherSafetyAlarmsMask1Event;
            _shutterService.ReadAllWeatherSafetyAlarmsMask2Event += ShutterService_ReadAllWeatherSafetyAlarmsMask2Event;
            _switchingService.ReadAllStatusesOfOperationEvent += SwitchingService_ReadAllStatusesOfOperationEvent;
            _switchingService.ReadAllLoadSheddingStagesEvent += SwitchingService_ReadAllLoadSheddingStagesEvent;
            _shutterService.ReadAllSunProtectionStatusesEvent += ShutterService_ReadAllSunProtectionStatusesEvent;
            _switchingService.ReadAllTimeFunctionEnabledEvent += SwitchingService_ReadAllTimeFunctionEnabledEvent;
            _switchingService.ReadAllPriorityStatesEvent += SwitchingService_ReadAllPriorityStatesEvent;


            // Reads the security channel's alarm statuses. The last byte carries one bit per
            // safety priority: bit 0 for priority 1, bit 1 for 2 and bit 2 for 3. A disabled
            // priority shows Invalid; otherwise a set bit shows Mixed and a clear bit Off. For
            // example, a last byte of 0x05 gives Mixed, Off, Mixed when all three are activated.
            _securityService.GetAlarmStatuses(Device.GetSecuritySettingsChannelIndex(), data =>
            {
                // Parameters are read inside the callback, at the time the data arrives, so the
                // activation flags match the moment of display.
                var settings = _securityService.GetSecurityParameters();
                // Rows is null before AddRows and after RemoveRows, and the null-conditional chain
                // then skips the update. When Rows exists, First throws unless a row with exactly
                // this formatted header is present, so the header text must match the one built in
                // AddRows.
                var securityActivatedRow1 = Rows?.First(x => x.Header == string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 1));
                if (!settings.SecurityActivated1)
                    (securityActivatedRow1 as StatusRow)?.Update(Status.Invalid, string.Empty);
                else
                    (securityActivatedRow1 as StatusRow)?.Update(data.Last().IsBitSet(0) ? Status.Mixed : Status.Off, string.Empty);

                // Same decoding for safety priority 2, using bit 1 of the last byte.
                var securityActivatedRow2 = Rows?.First(x => x.Header == string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 2));
                if (!settings.SecurityActivated2)
                    (securityActivatedRow2 as StatusRow)?.Update(Status.Invalid, string.Empty);
                else
                    (securityActivatedRow2 as StatusRow)?.Update(data.Last().IsBitSet(1) ? Status.Mixed : Status.Off, string.Empty);

                // Same decoding for safety priority 3, using bit 2 of the last byte.
                var securityActivatedRow3 = Rows?.First(x => x.Header == string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 3));
                if (!settings.SecurityActivated3)
                    (securityActivatedRow3 as StatusRow)?.Update(Status.Invalid, string.Empty);
                else
                    (securityActivatedRow3 as StatusRow)?.Update(data.Last().IsBitSet(2) ? Status.Mixed : Status.Off, string.Empty);
            });

            // Weather rows are only added for shutter-capable devices, so this read is started
            // only then; otherwise First would find no matching header and throw.
            if (Device.Capabilities.HasShutterFunction)
            {
                // Each weather row first gets a device-wide status from the security channel and
                // then a per-output update from the getters. For the device-wide part, bit 0 set
                // gives Info, otherwise bit 4 set gives Mixed, otherwise Off. For example, 0x11
                // gives Info because bit 0 is checked first, 0x10 gives Mixed and 0x00 gives Off.
                _securityService.GetWeatherSafetyAlarmStatuses(Device.GetSecuritySettingsChannelIndex(), data =>
                {
                    // Outputs are taken once per callback so every row below is refreshed for the
                    // same set of outputs.
                    var availableOutputs = Device.GetAvailableOutputs().ToArray();
                    // Skip the first four bytes as they just contain the wind, rain and frost activated bits
                    data = data.Skip(4).ToArray();
                    // The trimmed array is cached before any row update, because the per-output
                    // getters called further down read the cache rather than this local copy.
                    // Example: a nine-byte reply becomes five bytes, with original index 4 now at
                    // index 0 for wind 1.
                    _weatherSafetyAlarmsData = data;
                    // Activation flags here come from the security channel, not from the
                    // per-shutter or template settings used by GetWindAlarmStatus.
                    var sheddingSettings = _securityService.GetSecurityParameters();
                    var windAlarm1Row = Rows?.First(x => x.Header == LocalizableStrings.Messages["WindAlarm1Active"].ToString());
                    // With wind alarm 1 not activated the row is marked Invalid, but the
                    // per-output update below still runs.
                    if (!sheddingSettings.WindActivated1) (windAlarm1Row as StatusRow)?.Update(Status.Invalid, string.Empty);
                    else
                    {
                        var data1 = data[0];
                        if (data1.IsBitSet(0)) (windAlarm1Row as StatusRow)?.Update(Status.Info, string.Empty);
                        else (windAlarm1Row as StatusRow)?.Update(data1.IsBitSet(4) ? Status.Mixed : Status.Off, string.Empty);
                    }
                    (windAlarm1Row as StatusRow)?.Update(availableOutputs, 0, GetWindAlarmStatus);

                    var windAlarm2Row = Rows?.First(x => x.Header == LocalizableStrings.Messages["WindAlarm2Active"].ToString());
                    if (!sheddingSettings.WindActivated2) (windAlarm2Row as StatusRow)?.Update(Status.Invalid, string.Empty);
                    else
                    {
                        // Byte 1 of the trimmed data belongs to wind alarm 2.
                        var data2 = data[1];
                        if (data2.IsBitSet(0)) (windAlarm2Row as StatusRow)?.Update(Status.Info, string.Empty);
                        else (windAlarm2Row as StatusRow)?.Update(data2.IsBitSet(4) ? Status.Mixed : Status.Off, string.Empty);
                    }
                    (windAlarm2Row as StatusRow)?.Update(availableOutputs, 1, GetWindAlarmStatus);

                    var windAlarm3Row = Rows?.First(x => x.Header == LocalizableStrings.Messages["WindAlarm3Active"].ToString());
                    if (!sheddingSettings.WindActivated3) (windAlarm3Row as StatusRow)?.Update(Status.Invalid, string.Empty);
                    else
                    {
                        // Byte 2 of the trimmed data belongs to wind alarm 3.
                        var data3 = data[2];
                        if (data3.IsBitSet(0)) (windAlarm3Row as StatusRow)?.Update(Status.Info, string.Empty);
                        else (windAlarm3Row as StatusRow)?.Update(data3.IsBitSet(4) ? Status.Mixed : Status.Off, string.Empty);
                    }
                    (windAlarm3Row as StatusRow)?.Update(availableOutputs, 2, GetWindAlarmStatus);

                    var rainAlarmRow = Rows?.First(x => x.Header == LocalizableStrings.Messages["RainAlarmActive"].ToString());
                    if (!sheddingSettings.RainActivated) (rainAlarmRow as StatusRow)?.Update(Status.Invalid, string.Empty);
                    else
                    {
                        // Byte 3 of the trimmed data holds the rain alarm.
                        var data4 = data[3];
                        if (data4.IsBitSet(0)) (rainAlarmRow as StatusRow)?.Update(Status.Info, string.Empty);
                        else (rainAlarmRow as StatusRow)?.Update(data4.IsBitSet(4) ? Status.Mixed : Status.Off, string.Empty);
                    }
                    (rainAlarmRow as StatusRow)?.Update(availableOutputs, GetRainAlarmStatus);

                    var frostAlarmRow = Rows?.First(x => x.Header == LocalizableStrings.Messages["FrostAlarmActive"].ToString());
                    if (!sheddingSettings.FrostActivated) (frostAlarmRow as StatusRow)?.Update(Status.Invalid, string.Empty);
                    else
                    {
                        // Byte 4 of the trimmed data holds the frost alarm; the reply must
                        // therefore be at least nine bytes long before trimming, or this index is
                        // out of range.
                        var data5 = data[4];
                        if (data5.IsBitSet(0)) (frostAlarmRow as StatusRow)?.Update(Status.Info, string.Empty);
                        else (frostAlarmRow as StatusRow)?.Update(data5.IsBitSet(4) ? Status.Mixed : Status.Off, string.Empty);
                    }
                    (frostAlarmRow as StatusRow)?.Update(availableOutputs, GetFrostAlarmStatus);
                });
            }

            // The load-shedding row is added for every device, so this read is not gated by
            // capability. The last byte is the device-wide stage: with the dependency enabled,
            // stage 2 shows On with text "2", and stage 0 shows Off with text "0". With the
            // dependency disabled the row shows Invalid with empty text.
            _sahDeviceService.GetLoadSheddingStageClient(data =>
            {
                var enabled = _sahDeviceService.CheckIfDependencyIsEnabled(SahDeviceInputHandle.AL_SAHDEVICE_LOAD_SHEDDING_STAGE);
                var stage = data.Last();
                var hasValue = stage > 0;
                var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["LoadShedding"].ToString());
                if (!enabled) (row as StatusTextRow)?.Update(Status.Invalid, string.Empty);
                else (row as StatusTextRow)?.Update(hasValue ? Status.On : Status.Off, stage.ToString());

            });
        }

        /// <summary>
        /// Shutter operation statuses only affect the motor row. Capability is checked first
        /// because the MotorInMotion row exists only for shutter devices, and First would throw
        /// without it.
        /// </summary>
        private void ShutterService_ReadAllSlatusesOfOperationEvent(object sender, CommunicationEvent<byte> e)
        {
            if (!Device.Capabilities.HasShutterFunction) return;
            // Indexer assignment replaces any earlier list for this part instead of adding a
            // duplicate key.
            _statuesOfOperationDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["MotorInMotion"].ToString());
            (row as StatusRow)?.Update(availableOutputs, GetMotorInMotionStatus);
        }

        /// <summary>
        /// One blind-position event refreshes three rows, the position text and both end-position
        /// statuses, because all three are derived from the same cached value.
        /// </summary>
        private void ShutterService_ReadAllBlindPosition(object sender, CommunicationEvent<ushort> e)
        {
            if (!Device.Capabilities.HasShutterFunction) return;
            _blindPositionsDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["StatusCurrentPosition"].ToString());
            (row as TextRow)?.Update(availableOutputs, GetShutterPosition);

            var row1 = Rows?.First(x => x.Header == LocalizableStrings.Messages["UpperEndPosition"].ToString());
            (row1 as StatusRow)?.Update(availableOutputs, GetUpperEndPositionStatus);

            var row2 = Rows?.First(x => x.Header == LocalizableStrings.Messages["LowerEndPosition"].ToString());
            (row2 as StatusRow)?.Update(availableOutputs, GetLowerEndPositionStatus);

        }

        /// <summary>
        /// Slat positions refresh only the slat text row; the handler returns early on devices
        /// without shutters because that row is not created for them.
        /// </summary>
        private void ShutterService_ReadAllSlatsPositionEvent(object sender, CommunicationEvent<ushort> e)
        {
            if (!Device.Capabilities.HasShutterFunction) return;
            _slatPositionsDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["StatusCurrentPositionSlats"].ToString());
            (row as TextRow)?.Update(availableOutputs, GetSlatPosition);

        }

        /// <summary>
        /// Switching events are not capability-gated because the switching rows are always created.
        /// </summary>
        private void SwitchingService_ReadAllSwitchingStatusEvent(object sender, CommunicationEvent<byte> e)
        {
            _switchingStatusesDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["StatusSwitchingContact"].ToString());
            (row as StatusRow)?.Update(availableOutputs, GetSwitchingContact);
        }

        /// <summary>
        /// One priority event drives five rows: the three safety priorities, forced operation and
        /// blocking. All five read the same cached byte array through SwitchPriorityBitfield.
        /// </summary>
        private void SwitchingService_ReadAllPriorityStatesEvent(object sender, CommunicationEvent<byte[]> e)
        {
            _switchingPrioritiesDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();

            // The index passed with each getter is zero-based while the header number is
            // one-based, so header 1 pairs with index 0.
            var priorityRow1 = Rows?.First(x => x.Header == string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 1));
            (priorityRow1 as StatusRow)?.Update(availableOutputs, 0, GetSafetyPriorityStatus);

            var priorityRow2 = Rows?.First(x => x.Header == string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 2));
            (priorityRow2 as StatusRow)?.Update(availableOutputs, 1, GetSafetyPriorityStatus);

            var priorityRow3 = Rows?.First(x => x.Header == string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 3));
            (priorityRow3 as StatusRow)?.Update(availableOutputs, 2, GetSafetyPriorityStatus);

            // Forced-operation and blocking rows also include shutter outputs, whose values come
            // from the mask caches rather than from this event's data.
            var forcedOperationRow = Rows?.First(x => x.Header == LocalizableStrings.Messages["ForcedOperation"].ToString());
            (forcedOperationRow as StatusRow)?.Update(availableOutputs, GetForcedOperationsStatus);

            var blockingRow = Rows?.First(x => x.Header == LocalizableStrings.Messages["Blocking"].ToString());
            (blockingRow as StatusRow)?.Update(availableOutputs, GetBlockingStatus);
        }

        /// <summary>
        /// The result is Invalid unless the output is a shutter and weather data has arrived. Which
        /// enable flag counts depends on UseSafetyWeatherAlarmsTemplate: the shared template
        /// parameters when it is set, otherwise the channel's own parameters. Either way the byte
        /// is decoded the same as the device-wide row, Info for bit 0, Mixed for bit 4, otherwise
        /// Off. Because the data is device-wide, every enabled shutter shows the same value for a
        /// given alarm.
        /// </summary>
        protected Status GetWindAlarmStatus(int output, int windAlarmIndex)
        {
            // Output numbers are cast to byte for the device lookups, so an output above 255 would
            // wrap.
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration != OutputConfiguration.Shutter || _weatherSafetyAlarmsData == null) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            var shutterParameters = _shutterService.GetShutterChannelParameters(channelIndex);
            if (shutterParameters.UseSafetyWeatherAlarmsTemplate)
            {
                var shutterTemplateParameters = _shutterTemplateService.GetShutterTemplateChannelParameters();
                // Index 0 and 1 select wind alarms 1 and 2, and every other value falls through to
                // wind alarm 3.
                if (windAlarmIndex == 0)
                {
                    if (!shutterTemplateParameters.EnableWind1) return Status.Invalid;
                    var data = _weatherSafetyAlarmsData[0];
                    if (data.IsBitSet(0)) return Status.Info;
                    return data.IsBitSet(4) ? Status.Mixed : Status.Off;
                }
                else if (windAlarmIndex == 1)
                {
                    if (!shutterTemplateParameters.EnableWind2) return Status.Invalid;
                    var data = _weatherSafetyAlarmsData[1];
                    if (data.IsBitSet(0)) return Status.Info;
                    return data.IsBitSet(4) ? Status.Mixed : Status.Off;
                }
                else
                {
                    if (!shutterTemplateParameters.EnableWind3) return Status.Invalid;
                    var data = _weatherSafetyAlarmsData[2];
                    if (data.IsBitSet(0)) return Status.Info;
                    return data.IsBitSet(4) ? Status.Mixed : Status.Off;
                }
            }
            else
            {
                // This branch decodes the same bytes as the template branch and differs only in
                // taking the enable flags from the channel's own parameters.
                if (windAlarmIndex == 0)
                {
                    if (!shutterParameters.EnableWind1) return Status.Invalid;
                    var data = _weatherSafetyAlarmsData[0];
                    if (data.IsBitSet(0)) return Status.Info;
                    return data.IsBitSet(4) ? Status.Mixed : Status.Off;
                }
                else if (windAlarmIndex == 1)
                {
                    if (!shutterParameters.EnableWind2) return Status.Invalid;
                    var data = _weatherSafetyAlarmsData[1];
                    if (data.IsBitSet(0)) return Status.Info;
                    return data.IsBitSet(4) ? Status.Mixed : Status.Off;
                }
                else
                {
                    if (!shutterParameters.EnableWind3) return Status.Invalid;
                    var data = _weatherSafetyAlarmsData[2];
                    if (data.IsBitSet(0)) return Status.Info;
                    return data.IsBitSet(4) ? Status.Mixed : Status.Off;
                }

            }
        }

        /// <summary>
        /// Mask events only fill their caches and refresh no row. Forced-operation and blocking
        /// rows pick up the new masks at their next refresh, for example when a priority-state
        /// event arrives.
        /// </summary>
        private void ShutterService_ReadAllWeatherSafetyAlarmsMask1Event(object sender, CommunicationEvent<byte> e)
        {
            if (!Device.Capabilities.HasShutterFunction) return;
            _weatherSafetyAlarmsMask1Dictionary[e.Part] = e.ChannelsValues;
        }

        /// <summary>
        /// Mask 2 is stored under the same part key scheme as mask 1, and both are looked up by
        /// channel index later on.
        /// </summary>
        private void ShutterService_ReadAllWeatherSafetyAlarmsMask2Event(object sender, CommunicationEvent<byte> e)
        {
            if (!Device.Capabilities.HasShutterFunction) return;
            _weatherSafetyAlarmsMask2Dictionary[e.Part] = e.ChannelsValues;
        }

        /// <summary>
        /// One cached sun-protection byte feeds three rows, each reading a different bit of it.
        /// </summary>
        private void ShutterService_ReadAllSunProtectionStatusesEvent(object sender, CommunicationEvent<byte> e)
        {
            if (!Device.Capabilities.HasShutterFunction) return;
            _sunProtectionStatusesDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var blockedRow = Rows?.First(x => x.Header == LocalizableStrings.Messages["AutomaticControlBlocked"].ToString());
            (blockedRow as StatusRow)?.Update(availableOutputs, GetAutomaticControlBlockedStatus);

            var directControlRow = Rows?.First(x => x.Header == LocalizableStrings.Messages["DirectControlBlocked"].ToString());
            (directControlRow as StatusRow)?.Update(availableOutputs, GetDirectControlBlockedStatus);

            var sunRow = Rows?.First(x => x.Header == LocalizableStrings.Messages["Sun"].ToString());
            (sunRow as StatusRow)?.Update(availableOutputs, GetSunStatus);

        }

        /// <summary>
        /// Time-function flags refresh only the blocked-via-object row.
        /// </summary>
        private void SwitchingService_ReadAllTimeFunctionEnabledEvent(object sender, CommunicationEvent<byte> e)
        {
            _timeFunctionEnabledsDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["BlockedViaObject"].ToString());
            (row as StatusRow)?.Update(availableOutputs, GetBlockedViaObjectStatus);

        }

        /// <summary>
        /// Returns Invalid for non-shutter outputs and before weather data arrives. Only the
        /// security channel's RainActivated flag is consulted, so every shutter output shows the
        /// same value from byte 3 of the cached data.
        /// </summary>
        protected Status GetRainAlarmStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration != OutputConfiguration.Shutter || _weatherSafetyAlarmsData == null) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            // Whether shutter template or not check the setting of the security channel
            var securityParameters = _securityService.GetSecurityParameters();
            if (!securityParameters.RainActivated) return Status.Invalid;

            var data = _weatherSafetyAlarmsData[3];
            if (data.IsBitSet(0)) return Status.Info;
            return data.IsBitSet(4) ? Status.Mixed : Status.Off;

        }

        /// <summary>
        /// Works like GetRainAlarmStatus but checks FrostActivated and decodes byte 4; for example,
        /// 0x10 gives Mixed and 0x01 gives Info.
        /// </summary>
        protected Status GetFrostAlarmStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration != OutputConfiguration.Shutter || _weatherSafetyAlarmsData == null) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            var securityParameters = _securityService.GetSecurityParameters();
            if (!securityParameters.FrostActivated) return Status.Invalid;
            var data = _weatherSafetyAlarmsData[4];
            if (data.IsBitSet(0)) return Status.Info;
            return data.IsBitSet(4) ? Status.Mixed : Status.Off;
        }

        /// <summary>
        /// Applies only to switching outputs: deactivated and shutter outputs return Invalid. A
        /// Status is produced only when cached priority data exists for the channel, the channel's
        /// safety function is enabled and the requested security priority is activated. The last
        /// four bytes then go to SwitchPriorityBitfield, which supplies the status for priorities 1
        /// to 3.
        /// </summary>
        protected Status GetSafetyPriorityStatus(int output, int priorityIndex)
        {

            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) || (outputConfiguration == OutputConfiguration.Shutter)) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            // Searches all cached parts; if the same channel appears in more than one part, the
            // first match in enumeration order wins.
            var priority = _switchingPrioritiesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (priority == null) return Status.Invalid;
            // Interpretation only if switching is enabled
            var switchingParameters = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
            if (!switchingParameters.IsFunctionSafetyEnabled)
            {
                return Status.Invalid;
            }
            // And if the security is enabled
            var securityParameters = _securityService.GetSecurityParameters();
            // Index values 0 to 2 map to SecurityActivated1 to 3; any other index passes these
            // checks and reaches the final Invalid below.
            if ((priorityIndex == 0) && (!securityParameters.SecurityActivated1)) return Status.Invalid;
            else if ((priorityIndex == 1) && (!securityParameters.SecurityActivated2)) return Status.Invalid;
            else if ((priorityIndex == 2) && (!securityParameters.SecurityActivated3)) return Status.Invalid;

            // Skip(Count - 4) keeps the last four bytes; with a six-byte array it skips two and
            // keeps indices 2 to 5. With fewer than four bytes the negative skip count skips
            // nothing, so the whole shorter array is passed on.
            var switchPriorityBitfield = new SwitchPriorityBitfield(priority.Value.Skip(priority.Value.Count() - 4).Take(4).ToArray());
            if (priorityIndex == 0) return switchPriorityBitfield.GetSecurity1Status();
            else if (priorityIndex == 1) return switchPriorityBitfield.GetSecurity2Status();
            else if (priorityIndex == 2) return switchPriorityBitfield.GetSecurity3Status();
            return Status.Invalid;

        }

        /// <summary>
        /// Deactivated outputs return Invalid and switching outputs decode their priority bitfield.
        /// Every other configuration takes the shutter path, which needs both mask values for the
        /// channel and an enabled weather-safety-alarm function.
        /// </summary>
        protected Status GetForcedOperationsStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Deactivated) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var priority = _switchingPrioritiesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
                if (priority == null) return Status.Invalid;
                // Interpretation only if switching is enabled
                var switchingParameters = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (!switchingParameters.IsFunctionSafetyEnabled)
                {
                    return Status.Invalid;
                }

                // Uses the same last-four-byte window as the safety-priority getter, so both read
                // one bitfield layout.
                var switchPriorityBitfield = new SwitchPriorityBitfield(priority.Value.Skip(priority.Value.Count() - 4).Take(4).ToArray());
                return switchPriorityBitfield.GetForcedOperationStatus();

            }
            else // Shutter
            {
                var weatherSafetyAlarmsMask1 =
                    _weatherSafetyAlarmsMask1Dictionary.SelectMany(x => x.Value)
                        .FirstOrDefault(x => x.ChannelIndex == channelIndex);
                var weatherSafetyAlarmsMask2 =
                    _weatherSafetyAlarmsMask2Dictionary.SelectMany(x => x.Value)
                        .FirstOrDefault(x => x.ChannelIndex == channelIndex);
                // Both masks are needed because mask 2 is consulted whenever the bit in mask 1 is
                // clear.
                if ((weatherSafetyAlarmsMask1 == null) || (weatherSafetyAlarmsMask2 == null)) return Status.Invalid;
                var shutterTemplateParameters = _shutterTemplateService.GetShutterTemplateChannelParameters();
                var shutterParameters = _shutterService.GetShutterChannelParameters(channelIndex);
                // Interpretation only if shutter function weather safety alarms is enabled
                if (!shutterParameters.IsFunctionWeatherSafetyAlarmsEnabled)
                {
                    return Status.Invalid;
                }
                // The alarm priority sequence comes from the channel, or from the shared template
                // when the channel uses the template; it selects which mask bit represents forced
                // operation.
                var forcedAndBlockedAlarmsPriorityMode = shutterParameters.UseSafetyWeatherAlarmsTemplate == false
                    ? shutterParameters.PrioritySequenceOfAlarms
                    : shutterTemplateParameters.PrioritySequenceOfAlarms;
                var prioritySecurityMask = weatherSafetyAlarmsMask1.Value;
                var mirerenPrioritySecurityMask = weatherSafetyAlarmsMask2.Value;
                return GetForcedOperationStatus(prioritySecurityMask, mirerenPrioritySecurityMask,
                    forcedAndBlockedAlarmsPriorityMode);

            }
        }

        /// <summary>
        /// The chosen bit is the position of Forced within the priority sequence name: 0 when it
        /// comes first, 1 when second and 2 when third. For example, WeatherBlockForced puts Forced
        /// third, so bit 2 is tested. A mode outside the six listed returns Invalid.
        /// </summary>
        private Status GetForcedOperationStatus(byte prioritySecurityMask, byte mirerenPrioritySecurityMask, Shutter.PrioritySequenceOfAlarmsMode prioritySequenceOfAlarms)
        {
            if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.WeatherBlockForced)
            {
                return GetForcedOperationStatusBit(prioritySecurityMask, mirerenPrioritySecurityMask, 2);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.WeatherForcedBlock)
            {
                return GetForcedOperationStatusBit(prioritySecurityMask, mirerenPrioritySecurityMask, 1);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.BlockWeatherForced)
            {
                return GetForcedOperationStatusBit(prioritySecurityMask, mirerenPrioritySecurityMask, 2);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.BlockForcedWeather)
            {
                return GetForcedOperationStatusBit(prioritySecurityMask, mirerenPrioritySecurityMask, 1);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.ForcedWeatherBlock)
            {
                return GetForcedOperationStatusBit(prioritySecurityMask, mirerenPrioritySecurityMask, 0);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.ForcedBlockWeather)
            {
                return GetForcedOperationStatusBit(prioritySecurityMask, mirerenPrioritySecurityMask, 0);
            }
            return Status.Invalid;
        }

        /// <summary>
        /// A set bit in the first mask gives Info and takes precedence; otherwise the same bit in
        /// the second mask gives Mixed, and Off when neither is set. Example with bit 1: masks 0x02
        /// and 0x00 give Info, 0x00 and 0x02 give Mixed.
        /// </summary>
        private Status GetForcedOperationStatusBit(byte forcedOperationBits, byte mirerenForcedOperationBits, byte forcedOperationBit)
        {
            var forcedOperationBitValue = forcedOperationBits.IsBitSet(forcedOperationBit);
            if (forcedOperationBitValue)
            {
                return Status.Info;
            }
            else
            {
                return mirerenForcedOperationBits.IsBitSet(forcedOperationBit) ? Status.Mixed : Status.Off;
            }
        }

        /// <summary>
        /// Follows the same structure as GetForcedOperationsStatus, except that switching outputs
        /// take GetBlockedStatus from the bitfield and shutter outputs are decoded for the blocking
        /// position in the sequence.
        /// </summary>
        protected Status GetBlockingStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Deactivated) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var priority = _switchingPrioritiesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
                if (priority == null) return Status.Invalid;
                // Interpretation only if switching is enabled
                var switchingParameters = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (!switchingParameters.IsFunctionSafetyEnabled)
                {
                    return Status.Invalid;
                }

                var switchPriorityBitfield = new SwitchPriorityBitfield(priority.Value.Skip(priority.Value.Count() - 4).Take(4).ToArray());
                return switchPriorityBitfield.GetBlockedStatus();

            }
            else // Shutter
            {
                var weatherSafetyAlarmsMask1 = _weatherSafetyAlarmsMask1Dictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
                var weatherSafetyAlarmsMask2 = _weatherSafetyAlarmsMask2Dictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
                // Without both mask values for this channel there is nothing to decode, so the
                // cell shows Invalid until both mask events have arrived.
                if ((weatherSafetyAlarmsMask1 == null) || (weatherSafetyAlarmsMask2 == null)) return Status.Invalid;
                var shutterTemplateParameters = _shutterTemplateService.GetShutterTemplateChannelParameters();
                var shutterParameters = _shutterService.GetShutterChannelParameters(channelIndex);
                // Interpretation only if shutter function weather safety alarms is enabled
                if (!shutterParameters.IsFunctionWeatherSafetyAlarmsEnabled)
                {
                    return Status.Invalid;
                }
                // Chooses between channel and template priority sequences the same way as the
                // forced-operation getter, so both rows always read the same sequence.
                var forcedAndBlockedAlarmsPriorityMode = shutterParameters.UseSafetyWeatherAlarmsTemplate == false
                    ? shutterParameters.PrioritySequenceOfAlarms
                    : shutterTemplateParameters.PrioritySequenceOfAlarms;
                var forcedAndBlockBits = weatherSafetyAlarmsMask1.Value;
                var mirerenForcedAndBlockBits = weatherSafetyAlarmsMask2.Value;
                return GetBlockingStatus(forcedAndBlockBits, mirerenForcedAndBlockBits, forcedAndBlockedAlarmsPriorityMode);
            }
        }

        /// <summary>
        /// The bit is the position of Block within the sequence name: BlockWeatherForced and
        /// BlockForcedWeather test bit 0, WeatherBlockForced and ForcedBlockWeather bit 1, and
        /// WeatherForcedBlock and ForcedWeatherBlock bit 2. A mode outside the six listed returns
        /// Invalid.
        /// </summary>
        private Status GetBlockingStatus(byte forcedAndBlockBits, byte mirerenForcedAndBlockBits, Shutter.PrioritySequenceOfAlarmsMode prioritySequenceOfAlarms)
        {
            if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.WeatherBlockForced)
            {
                return GetBlockedStatusBit(forcedAndBlockBits, mirerenForcedAndBlockBits, 1);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.WeatherForcedBlock)
            {
                return GetBlockedStatusBit(forcedAndBlockBits, mirerenForcedAndBlockBits, 2);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.BlockWeatherForced)
            {
                return GetBlockedStatusBit(forcedAndBlockBits, mirerenForcedAndBlockBits, 0);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.BlockForcedWeather)
            {
                return GetBlockedStatusBit(forcedAndBlockBits, mirerenForcedAndBlockBits, 0);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.ForcedWeatherBlock)
            {
                return GetBlockedStatusBit(forcedAndBlockBits, mirerenForcedAndBlockBits, 2);
            }
            else if (prioritySequenceOfAlarms == Shutter.PrioritySequenceOfAlarmsMode.ForcedBlockWeather)
            {
                return GetBlockedStatusBit(forcedAndBlockBits, mirerenForcedAndBlockBits, 1);
            }
            return Status.Invalid;
        }

        /// <summary>
        /// Same precedence as the forced-operation decoder: first mask set gives Info, otherwise
        /// second mask set gives Mixed, otherwise Off.
        /// </summary>
        private Status GetBlockedStatusBit(byte blockedBits, byte mirerenBlockedBits, byte blockedBit)
        {
            var blockedBitValue = blockedBits.IsBitSet(blockedBit);
            if (blockedBitValue)
            {
                return Status.Info;
            }
            else
            {
                return mirerenBlockedBits.IsBitSet(blockedBit) ? Status.Mixed : Status.Off;
            }
        }

        /// <summary>
        /// Switching operation statuses go into their own cache and refresh only the PermamentOn
        /// row.
        /// </summary>
        private void SwitchingService_ReadAllStatusesOfOperationEvent(object sender, CommunicationEvent<byte> e)
        {
            _statusesOfOperationDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["PermamentOn"].ToString());
            (row as StatusRow)?.Update(availableOutputs, GetPermamentOnStatus);

        }

        /// <summary>
        /// Switching outputs only; bit 5 of the cached operation byte gives On. For example, 0x20
        /// gives On and 0x1F gives Off.
        /// </summary>
        protected Status GetPermamentOnStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Shutter)) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            var switchingModus =
                _statusesOfOperationDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (switchingModus == null) return Status.Invalid;

            return switchingModus.Value.IsBitSet(5) ? Status.On : Status.Off;
        }

        /// <summary>
        /// This per-output refresh shares its row with the constructor's device-wide load-shedding
        /// callback, so whichever update runs last sets what the row holds.
        /// </summary>
        private void SwitchingService_ReadAllLoadSheddingStagesEvent(object sender, CommunicationEvent<byte> e)
        {
            _loadSheddingStagesDictionary[e.Part] = e.ChannelsValues;
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            var row = Rows?.First(x => x.Header == LocalizableStrings.Messages["LoadShedding"].ToString());
            (row as StatusTextRow)?.Update(availableOutputs, GetLoadSheddingStage);

        }

        /// <summary>
        /// Switching outputs with load shedding enabled get a status and a stage text. The status
        /// comes from the priority bitfield and the text from the upper four bits of the stage
        /// byte. Missing priority data or stage data each give Invalid with empty text.
        /// </summary>
        private StatusText GetLoadSheddingStage(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Shutter))
                return new StatusText(Status.Invalid, string.Empty);
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var switchingParameters =
                _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
            if (!switchingParameters.IsFunctionLoadSheddingEnabled)
            {
                return new StatusText(Status.Invalid, string.Empty);
            }

            var priority =
                _switchingPrioritiesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (priority == null) return new StatusText(Status.Invalid, string.Empty);

            // Same last-four-byte window as the other priority getters.
            var bitfield = new SwitchPriorityBitfield(priority.Value.Skip(priority.Value.Count() - 4).Take(4).ToArray());
            var statusForced = bitfield.GetLoadSheddingStatus();

            var sheddingStage =
               _loadSheddingStagesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (sheddingStage == null) return new StatusText(Status.Invalid, string.Empty);
            // Shifting right by four keeps the upper nibble, so a byte of 0x35 shows stage "3" and
            // 0x0F shows stage "0".
            int sheddingStageValue = sheddingStage.Value >> 4;
            var sheddingStageText = sheddingStageValue.ToString();
            return new StatusText(statusForced, sheddingStageText);



        }

        /// <summary>
        /// Shows On only for shutter outputs with sun protection enabled; a disabled function and
        /// every other configuration both give Invalid rather than Off.
        /// </summary>
        protected Status GetAutomaticSunProtectionStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                var shutterParameters = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                return shutterParameters.IsFunctionSunProtectionEnabled ? Status.On : Status.Invalid;
            }
            return Status.Invalid;
        }

        /// <summary>
        /// Switching outputs whose time function is staircase lighting show On; everything else
        /// shows Invalid. The value comes from configuration parameters, not from cached device
        /// data, so no event is needed.
        /// </summary>
        protected Status GetStaircaseStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var switchingParameters = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                return switchingParameters.TimeFunction == SwitchingTimeFunction.StaircaseLighting ? Status.On : Status.Invalid;
            }
            return Status.Invalid;
        }

        /// <summary>
        /// Same pattern as the staircase getter, matching the on/off delay time function.
        /// </summary>
        protected Status GetOnOffDelayStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var switchingParameters = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                return switchingParameters.TimeFunction == SwitchingTimeFunction.DelayForSwitchingOnOff ? Status.On : Status.Invalid;
            }
            return Status.Invalid;
        }

        /// <summary>
        /// Same pattern, matching the flashing time function.
        /// </summary>
        protected Status GetBlinkingStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var switchingParameters = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                return switchingParameters.TimeFunction == SwitchingTimeFunction.Flashing ? Status.On : Status.Invalid;
            }
            return Status.Invalid;
        }

        /// <summary>
        /// Shows the internal logic threshold as text for switching and shutter outputs, each read
        /// from its own parameter set. A threshold of 0 gives Invalid with empty text, and 3 gives
        /// Off with text "3".
        /// </summary>
        protected StatusText GetLogicStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Deactivated) return new StatusText(Status.Invalid, string.Empty);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var switchingParameters = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                var value = switchingParameters.InternalLogicThreshold;
                if (value == 0) return new StatusText(Status.Invalid, string.Empty);
                return new StatusText(Status.Off, value.ToString());

            }
            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                var shutterParameters = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                var value = shutterParameters.InternalLogicThreshold;
                if (value == 0) return new StatusText(Status.Invalid, string.Empty);
                return new StatusText(Status.Off, value.ToString());
            }
            return new StatusText(Status.Invalid, string.Empty);


        }

        /// <summary>
        /// Shutter-side getters reject Deactivated and Switching outputs; every remaining
        /// configuration is looked up in the sun-protection cache. Bit 1 set gives On.
        /// </summary>
        protected Status GetAutomaticControlBlockedStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var sunProtection =
                _sunProtectionStatusesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (sunProtection == null) return Status.Invalid;

            return sunProtection.Value.IsBitSet(1) ? Status.On : Status.Off;
        }

        /// <summary>
        /// Same lookup as the automatic-control getter, reading bit 4 instead.
        /// </summary>
        protected Status GetDirectControlBlockedStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var sunProtection =
                _sunProtectionStatusesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (sunProtection == null) return Status.Invalid;

            return sunProtection.Value.IsBitSet(4) ? Status.On : Status.Off;
        }

        /// <summary>
        /// Same lookup as the automatic-control getter, reading bit 2, so a byte of 0x04 shows the
        /// sun as On.
        /// </summary>
        protected Status GetSunStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var sunProtection =
                _sunProtectionStatusesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (sunProtection == null) return Status.Invalid;

            return sunProtection.Value.IsBitSet(2) ? Status.On : Status.Off;
        }

        /// <summary>
        /// Switching outputs only. It needs a cached time-function flag, and the channel's time
        /// function must be neither Deactivated nor Flashing. Only a flag of exactly 1 shows On, so
        /// any other nonzero value shows Off.
        /// </summary>
        protected Status GetBlockedViaObjectStatus(int output)
        {

            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Shutter))
                return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var timeFunction =
                _timeFunctionEnabledsDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (timeFunction == null) return Status.Invalid;
            var switchingParameters =
                _switchingService.GetSwitchingChannelParameters(channelIndex);

            if (switchingParameters.TimeFunction == SwitchingTimeFunction.Deactivated ||
                switchingParameters.TimeFunction == SwitchingTimeFunction.Flashing)
                return Status.Invalid;

            return timeFunction.Value == 1 ? Status.On : Status.Off;
        }

        /// <summary>
        /// Non-shutter outputs return empty text so the cell stays blank, while a shutter with no
        /// position yet shows Unavailable; the raw value is formatted by RenderHeightPosition.
        /// </summary>
        protected string GetShutterPosition(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return string.Empty;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position =
                _blindPositionsDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (position == null) return Unavailable;
            return Shutter.DataRenderers.RenderHeightPosition(position.Value);
        }

        /// <summary>
        /// Converts the same cached blind position as the position text into an upper-end status
        /// through ConvertToUpperPositionStatus, and gives Invalid until a position has arrived.
        /// </summary>
        protected Status GetUpperEndPositionStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position =
                _blindPositionsDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (position == null) return Status.Invalid;

            return Shutter.DataRenderers.ConvertToUpperPositionStatus(position.Value);
        }

        /// <summary>
        /// Counterpart of the upper-end getter, using ConvertToLowerPositionStatus on the same
        /// cached value.
        /// </summary>
        protected Status GetLowerEndPositionStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position =
                _blindPositionsDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (position == null) return Status.Invalid;

            return Shutter.DataRenderers.ConvertToLowerPositionStatus(position.Value);
        }

        /// <summary>
        /// Like the shutter position text, but rendering also takes the channel's operating mode,
        /// so the same raw slat value can display differently per channel.
        /// </summary>
        protected string GetSlatPosition(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return string.Empty;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position =
                _slatPositionsDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (position == null) return Unavailable;
            var shutterParameters = _shutterService.GetShutterChannelParameters(channelIndex);
            return Shutter.DataRenderers.RenderSlatPosition(shutterParameters.OperatingMode, position.Value);
        }

        /// <summary>
        /// Either of bits 0 and 1 in the shutter operation byte means movement, so 0x01, 0x02 and
        /// 0x03 all show On.
        /// </summary>
        protected Status GetMotorInMotionStatus(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Switching))
                return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var status =
                _statuesOfOperationDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (status == null) return Status.Invalid;

            return (status.Value.IsBitSet(0) || status.Value.IsBitSet(1)) ? Status.On : Status.Off;
        }

        /// <summary>
        /// Switching outputs only; an exact value of 1 gives On, and any other value, including 2,
        /// gives Off.
        /// </summary>
        protected Status GetSwitchingContact(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if ((outputConfiguration == OutputConfiguration.Deactivated) ||
                (outputConfiguration == OutputConfiguration.Shutter)) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var switchingModus =
                _switchingStatusesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (switchingModus == null) return Status.Invalid;
            var switchingParameters =
                _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));

            return switchingModus.Value == 1 ? Status.On : Status.Off;
        }

        /// <summary>
        /// Shutter outputs read bit 2 of the shutter operation byte. Switching outputs combine five
        /// bits from the priority array: bits 0, 1 and 2 of the third-last byte and bits 6 and 7 of
        /// the second-last byte. Any of them set gives Mixed, none gives Off.
        /// </summary>
        protected Status GetPriorityOverrideActive(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Deactivated) return Status.Invalid;
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                var operation =
                    _statuesOfOperationDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
                if (operation == null) return Status.Invalid;

                return operation.Value.IsBitSet(2) ? Status.Mixed : Status.Off;
            }

            var priority =
                _switchingPrioritiesDictionary.SelectMany(x => x.Value).FirstOrDefault(x => x.ChannelIndex == channelIndex);
            if (priority == null) return Status.Invalid;

            // With a six-byte array, Count - 3 = 3 and Count - 2 = 4, so indices 3 and 4 are read.
            // With fewer than three bytes the negative skip reads from the start, and an empty
            // array makes First throw.
            var priorityLastBut1 = priority.Value.Skip(priority.Value.Count() - 3).Take(1).First();
            var priorityLast = priority.Value.Skip(priority.Value.Count() - 2).Take(1).First();

            var prioritySecurity1Override = priorityLastBut1.IsBitSet(2);
            var prioritySecurity2Override = priorityLastBut1.IsBitSet(0);
            var prioritySecurity3Override = priorityLast.IsBitSet(7);
            var prioritySecurity4Override = priorityLast.IsBitSet(6);
            var priorityProtectionOverride = priorityLastBut1.IsBitSet(1);
            return (prioritySecurity1Override || prioritySecurity2Override || prioritySecurity3Override ||
                    prioritySecurity4Override || priorityProtectionOverride)
                ? Status.Mixed
                : Status.Off;

        }

        /// <summary>
        /// Row order here is the display order. Headers built here are the keys the handlers and
        /// callbacks search for, so any header text changed here must be changed there too, or
        /// First will throw.
        /// </summary>
        public override void AddRows()
        {
            // Outputs are captured once, so the rows keep this set until AddRows runs again.
            var availableOutputs = Device.GetAvailableOutputs().ToArray();
            ObservableCollection<OverviewRowBase> rows = new ObservableCollection<OverviewRowBase>();
            rows.Add(new OutputLabelsRow(Device, LocalizableStrings.Messages["Channel"].ToString()));
            rows.Add(new HeaderRow(Device, LocalizableStrings.Messages["Status"].ToString()));
            rows.Add(new TextRow(Device, LocalizableStrings.Messages["OperatingMode"].ToString(), availableOutputs, GetOperatingMode, RowCategory.Plain));
            // Shutter rows exist only on shutter-capable devices; the shutter handlers return
            // early on other devices for that reason.
            if (Device.Capabilities.HasShutterFunction)
            {
                rows.Add(new TextRow(Device, LocalizableStrings.Messages["StatusCurrentPosition"].ToString(), availableOutputs, GetShutterPosition, RowCategory.Shading));
                rows.Add(new TextRow(Device, LocalizableStrings.Messages["StatusCurrentPositionSlats"].ToString(), availableOutputs, GetSlatPosition, RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["MotorInMotion"].ToString(), availableOutputs, GetMotorInMotionStatus, RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["UpperEndPosition"].ToString(), availableOutputs, GetUpperEndPositionStatus, RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["LowerEndPosition"].ToString(), availableOutputs, GetLowerEndPositionStatus, RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["AutomaticControlBlocked"].ToString(), availableOutputs, GetAutomaticControlBlockedStatus, RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["DirectControlBlocked"].ToString(), availableOutputs, GetDirectControlBlockedStatus, RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["Sun"].ToString(), availableOutputs, GetSunStatus, RowCategory.Shading));
            }
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["StatusSwitchingContact"].ToString(), availableOutputs, GetSwitchingContact, RowCategory.Switching));
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["PermamentOn"].ToString(), availableOutputs, GetPermamentOnStatus, RowCategory.Switching));
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["BlockedViaObject"].ToString(), availableOutputs, GetBlockedViaObjectStatus, RowCategory.Switching));

            // The weather header is added for every device, while its wind, rain and frost rows
            // are added only for shutter-capable devices.
            rows.Add(new HeaderRow(Device, LocalizableStrings.Messages["WeatherSafetyAlarms"].ToString()));
            if (Device.Capabilities.HasShutterFunction)
            {
                // Lambdas bind the wind-alarm index so that the row's getter takes only the
                // output, like the other getters.
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["WindAlarm1Active"].ToString(), availableOutputs, output => GetWindAlarmStatus(output, 0), RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["WindAlarm2Active"].ToString(), availableOutputs, output => GetWindAlarmStatus(output, 1), RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["WindAlarm3Active"].ToString(), availableOutputs, output => GetWindAlarmStatus(output, 2), RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["RainAlarmActive"].ToString(), availableOutputs, GetRainAlarmStatus, RowCategory.Shading));
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["FrostAlarmActive"].ToString(), availableOutputs, GetFrostAlarmStatus, RowCategory.Shading));

            }
            // Header numbers 1 to 3 pair with zero-based priority indices 0 to 2.
            rows.Add(new StatusRow(Device, string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 1), availableOutputs, output => GetSafetyPriorityStatus(output, 0), RowCategory.Switching));
            rows.Add(new StatusRow(Device, string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 2), availableOutputs, output => GetSafetyPriorityStatus(output, 1), RowCategory.Switching));
            rows.Add(new StatusRow(Device, string.Format(LocalizableStrings.Messages["SafetyPriorityPattern"].ToString(), 3), availableOutputs, output => GetSafetyPriorityStatus(output, 2), RowCategory.Switching));
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["ForcedOperation"].ToString(), availableOutputs, GetForcedOperationsStatus, RowCategory.Plain));
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["Blocking"].ToString(), availableOutputs, GetBlockingStatus, RowCategory.Plain));
            rows.Add(new StatusTextRow(Device, LocalizableStrings.Messages["LoadShedding"].ToString(), availableOutputs, GetLoadSheddingStage, RowCategory.Plain));

            rows.Add(new HeaderRow(Device, LocalizableStrings.Messages["Functions"].ToString()));
            // Only this one function row depends on the shutter capability.
            if (Device.Capabilities.HasShutterFunction)
                rows.Add(new StatusRow(Device, LocalizableStrings.Messages["AutomaticSunProtection"].ToString(), availableOutputs, GetAutomaticSunProtectionStatus, RowCategory.Shading));
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["StaircaseLighting"].ToString(), availableOutputs, GetStaircaseStatus, RowCategory.Switching));
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["OnOffDelay"].ToString(), availableOutputs, GetOnOffDelayStatus, RowCategory.Switching));
            rows.Add(new StatusRow(Device, LocalizableStrings.Messages["Blinking"].ToString(), availableOutputs, GetBlinkingStatus, RowCategory.Switching));
            rows.Add(new StatusTextRow(Device, LocalizableStrings.Messages["Logic"].ToString(), availableOutputs, GetLogicStatus, RowCategory.Plain));
            // Rows is assigned once, after the whole collection is built, so handlers never see a
            // partly built list.
            Rows = rows;
        }


        /// <summary>
        /// With Rows null, every later event or callback finds nothing through the null-conditional
        /// lookups and updates nothing.
        /// </summary>
        public override void RemoveRows()
        {
            Rows = null;
        }


        /// <summary>
        /// The base class runs its own OnLeave first. After that, each handler attached in the
        /// constructor is removed so the services no longer reach this view model.
        /// </summary>
        public override void OnLeave()
        {
            base.OnLeave();
            _shutterService.ReadAllBlindsPositionEvent -= ShutterService_ReadAllBlindPosition;
            _shutterService.ReadAllSlatsPositionEvent -= ShutterService_ReadAllSlatsPositionEvent;
            _shutterService.ReadAllSlatusesOfOperationEvent -= ShutterService_ReadAllSlatusesOfOperationEvent;
            _switchingService.ReadAllSwitchingStatusEvent -= SwitchingService_ReadAllSwitchingStatusEvent;
            _shutterService.ReadAllWeatherSafetyAlarmsMask1Event -= ShutterService_ReadAllWeatherSafetyAlarmsMask1Event;
            _shutterService.ReadAllWeatherSafetyAlarmsMask2Event -= ShutterService_ReadAllWeatherSafetyAlarmsMask2Event;
            _switchingService.ReadAllStatusesOfOperationEvent -= SwitchingService_ReadAllStatusesOfOperationEvent;
            _shutterService.ReadAllSunProtectionStatusesEvent -= ShutterService_ReadAllSunProtectionStatusesEvent;
            _switchingService.ReadAllTimeFunctionEnabledEvent -= SwitchingService_ReadAllTimeFunctionEnabledEvent;
            _switchingService.ReadAllLoadSheddingStagesEvent -= SwitchingService_ReadAllLoadSheddingStagesEvent;
            _switchingService.ReadAllPriorityStatesEvent -= SwitchingService_ReadAllPriorityStatesEvent;

        }
    }
}
