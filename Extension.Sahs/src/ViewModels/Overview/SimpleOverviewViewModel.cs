/*
 * Shows a per-output status overview for a device with switching and shutter outputs, and gives
 * each output buttons that drive it. The constructor subscribes handlers to read events from the
 * switching and shutter services. Each handler stores that part's channel values in a dictionary
 * keyed by part and refreshes the matching row. Each row calls a Get method per output; that
 * method maps the output to a channel index and looks up the stored value. AddRows must run before
 * handlers can refresh anything, and OnLeave detaches the handlers that the constructor attached.
 */
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.Model.Shutter;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Extension.Elvotix.ViewModels.Overview
{
    /// <summary>
    /// Status values from read events are cached per part. A cell shows Hidden or Unavailable until
    /// its read event arrives, and keeps the last value received after that.
    /// </summary>
    public class SimpleOverviewViewModel : OverviewViewModelBase
    {
        private readonly ISwitchingService _switchingService;
        private readonly IShutterService _shutterService;
        private readonly IShutterTemplateService _shutterTemplateService;
        private readonly ISecurityService _securityService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Each of these dictionaries maps a part number from a read event to the channel values
        /// read for that part. A later event for the same part replaces the whole list, and lookups
        /// flatten all parts and match by ChannelIndex.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _switchingStatusesDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
        private Dictionary<int, List<IChannelValue<ushort>>> _blindPositionsDictionary = new Dictionary<int, List<IChannelValue<ushort>>>();
        private Dictionary<int, List<IChannelValue<ushort>>> _slatPositionsDictionary = new Dictionary<int, List<IChannelValue<ushort>>>();
        /// <summary>
        /// Filled by the shutter service's status-of-operation event and read by
        /// GetMotorInMotionStatus; the similarly named field below is filled by the switching
        /// service's event.
        /// </summary>
        private Dictionary<int, List<IChannelValue<byte>>> _statuesOfOperationDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
        private Dictionary<int, List<IChannelValue<byte[]>>> _switchingPrioritiesDictionary = new Dictionary<int, List<IChannelValue<byte[]>>>();
        private Dictionary<int, List<IChannelValue<byte>>> _statusesOfOperationDictionary = new Dictionary<int, List<IChannelValue<byte>>>();
        private Dictionary<int, List<IChannelValue<byte>>> _weatherSafetyAlarmsMask1Dictionary = new Dictionary<int, List<IChannelValue<byte>>>();
        private Dictionary<int, List<IChannelValue<byte>>> _weatherSafetyAlarmsMask2Dictionary = new Dictionary<int, List<IChannelValue<byte>>>();
        /// <summary>
        /// Summary of the device-wide weather safety alarms, set by UpdateWeatherSafetyAlarms. It
        /// stays Positive until that method is called, so shutter priority cells ignore these
        /// alarms until then.
        /// </summary>
        private Status _shutterAlarmStatus = Status.Positive;

        /// <summary>
        /// Takes the three switching and shutter services from the parameter service container,
        /// plus the security service. The eight subscriptions made here are the same ones OnLeave
        /// removes, so add or remove a handler in both places.
        /// </summary>
        public SimpleOverviewViewModel(SasDevice device, ISahParameterServices parameterServices, IMessageBoxService messageBoxService, IEventAggregator eventAggregator) : base(device)
        {
            _switchingService = parameterServices.GetService<ISwitchingService>();
            _shutterService = parameterServices.GetService<IShutterService>();
            _shutterTemplateService = parameterServices.GetService<IShutterTemplateService>();
            _securityService = parameterServices.GetService<ISecurityService>();
            _messageBoxService = messageBoxService;
            _eventAggregator = eventAggregator;

            _shutterService.ReadAllBlindsPositionEvent += ShutterService_ReadAllBlindPosition;
            _shutterService.ReadAllSlatsPositionEvent += ShutterService_ReadAllSlatsPositionEvent;
            _shutterService.ReadAllSlatusesOfOperationEvent += ShutterService_ReadAllSlatusesOfOperationEvent;
            _shutterService.ReadAllWeatherSafetyAlarmsMask1Event += ShutterService_ReadAllWeatherSafetyAlarmsMask1Event;
            _shutterService.ReadAllWeatherSafetyAlarmsMask2Event += ShutterService_ReadAllWeatherSafetyAlarmsMask2Event;

            _switchingService.ReadAllSwitchingStatusEvent += SwitchingService_ReadAllSwitchingStatusEvent;
            _switchingService.ReadAllPriorityStatesEvent += SwitchingService_ReadAllPriorityStatesEvent;
            _switchingService.ReadAllStatusesOfOperationEvent += SwitchingService_ReadAllStatusesOfOperationEvent;
        }

        /// <summary>
        /// Handlers that update rows find them by their localized header, and that header must
        /// match the text AddRows uses. LINQ First throws when no row matches, so the shading
        /// handlers return early on devices without shutter function, where AddRows never adds the
        /// shading rows. When Rows is null after RemoveRows, the null-conditional skips the
        /// refresh, but the value is still cached.
        /// </summary>
        private void ShutterService_ReadAllSlatusesOfOperationEvent(object sender, CommunicationEvent<byte> e)
        {
            if (!Device.Capabilities.HasShutterFunction)
                return;

            _statuesOfOperationDictionary[e.Part] = e.ChannelsValues;
            // The row is refreshed across all currently available outputs, not only the channels
            // in this part, because each cell re-reads the flattened cache.
            var unrestrictedOutputs = Device.GetAvailableOutputs().ToArray();
            (Rows?.First(x => x.Header == LocalizableStrings.Messages["MotorInMotion"].ToString()) as StatusRow)?.Update(unrestrictedOutputs, GetMotorInMotionStatus);
        }

        /// <summary>
        /// These two mask bytes only feed GetPriorityOverrideActive. No row refresh happens here,
        /// so new mask values appear the next time the priority row is updated.
        /// </summary>
        private void ShutterService_ReadAllWeatherSafetyAlarmsMask1Event(object sender, CommunicationEvent<byte> e)
        {
            if (!Device.Capabilities.HasShutterFunction)
                return;

            _weatherSafetyAlarmsMask1Dictionary[e.Part] = e.ChannelsValues;
        }

        private void ShutterService_ReadAllWeatherSafetyAlarmsMask2Event(object sender, CommunicationEvent<byte> e)
        {
            if (!Device.Capabilities.HasShutterFunction)
                return;

            _weatherSafetyAlarmsMask2Dictionary[e.Part] = e.ChannelsValues;
        }

        /// <summary>
        /// Blind positions feed the current-position text row here. GetUpperEndPositionStatus and
        /// GetLowerEndPositionStatus also read this cache, but no row in AddRows uses them.
        /// </summary>
        private void ShutterService_ReadAllBlindPosition(object sender, CommunicationEvent<ushort> e)
        {
            if (!Device.Capabilities.HasShutterFunction)
                return;

            _blindPositionsDictionary[e.Part] = e.ChannelsValues;
            var unrestrictedOutputs = Device.GetAvailableOutputs().ToArray();
            (Rows?.First(x => x.Header == LocalizableStrings.Messages["StatusCurrentPosition"].ToString()) as TextRow)?.Update(unrestrictedOutputs, GetShutterPosition);
        }

        private void ShutterService_ReadAllSlatsPositionEvent(object sender, CommunicationEvent<ushort> e)
        {
            if (!Device.Capabilities.HasShutterFunction)
                return;

            _slatPositionsDictionary[e.Part] = e.ChannelsValues;
            var unrestrictedOutputs = Device.GetAvailableOutputs().ToArray();
            (Rows?.First(x => x.Header == LocalizableStrings.Messages["StatusCurrentPositionSlats"].ToString()) as TextRow)?.Update(unrestrictedOutputs, GetSlatPosition);
        }

        /// <summary>
        /// The switching handlers have no HasShutterFunction guard, because AddRows always adds the
        /// switching and priority rows.
        /// </summary>
        private void SwitchingService_ReadAllSwitchingStatusEvent(object sender, CommunicationEvent<byte> e)
        {
            _switchingStatusesDictionary[e.Part] = e.ChannelsValues;
            var unrestrictedOutputs = Device.GetAvailableOutputs().ToArray();
            (Rows?.First(x => x.Header == LocalizableStrings.Messages["StatusSwitchingContact"].ToString()) as StatusRow)?.Update(unrestrictedOutputs, GetSwitchingContact);
        }

        /// <summary>
        /// Each channel value carries a byte array. GetPriorityOverrideActive uses only its last
        /// four bytes.
        /// </summary>
        private void SwitchingService_ReadAllPriorityStatesEvent(object sender, CommunicationEvent<byte[]> e)
        {
            _switchingPrioritiesDictionary[e.Part] = e.ChannelsValues;
            var unrestrictedOutputs = Device.GetAvailableOutputs().ToArray();
            (Rows?.First(x => x.Header == LocalizableStrings.Messages["PriorityOverrideActive"].ToString()) as StatusRow)?.Update(unrestrictedOutputs, GetPriorityOverrideActive);
        }

        /// <summary>
        /// Only stores the values; nothing in this class refreshes a row from them.
        /// </summary>
        private void SwitchingService_ReadAllStatusesOfOperationEvent(object sender, CommunicationEvent<byte> e)
        {
            _statusesOfOperationDictionary[e.Part] = e.ChannelsValues;
        }

        /// <summary>
        /// Returns an empty cell for outputs that are deactivated or configured for switching. It
        /// returns the base's Unavailable text when the output is a shutter but no position for its
        /// channel has been read yet.
        /// </summary>
        protected string GetShutterPosition(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated || outputMode == OutputConfiguration.Switching)
                return string.Empty;

            // Outputs and channels are numbered separately, so every cached value is looked up by
            // the channel index for the output, never by the output number.
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position = _blindPositionsDictionary
               .SelectMany(x => x.Value)
               .FirstOrDefault(x => x.ChannelIndex == channelIndex);

            if (position == null)
                return Unavailable;

            return Extension.Elvotix.Model.Shutter.DataRenderers.RenderHeightPosition(position.Value);
        }

        /// <summary>
        /// Same lookup as GetShutterPosition, but a missing position or a non-shutter output gives
        /// Hidden instead of text.
        /// </summary>
        protected Status GetUpperEndPositionStatus(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated || outputMode == OutputConfiguration.Switching)
                return Status.Hidden;

            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position = _blindPositionsDictionary
               .SelectMany(x => x.Value)
               .FirstOrDefault(x => x.ChannelIndex == channelIndex);

            if (position == null)
                return Status.Hidden;

            return position.Value.ConvertToUpperPositionStatus();
        }

        protected Status GetLowerEndPositionStatus(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated || outputMode == OutputConfiguration.Switching)
                return Status.Hidden;

            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position = _blindPositionsDictionary
               .SelectMany(x => x.Value)
               .FirstOrDefault(x => x.ChannelIndex == channelIndex);

            if (position == null)
                return Status.Hidden;

            return position.Value.ConvertToLowerPositionStatus();
        }

        /// <summary>
        /// Slat positions are rendered according to the shutter channel's configured operating
        /// mode, so the same raw value can read differently on two channels.
        /// </summary>
        protected string GetSlatPosition(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated || outputMode == OutputConfiguration.Switching)
                return string.Empty;

            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var position = _slatPositionsDictionary
               .SelectMany(x => x.Value)
               .FirstOrDefault(x => x.ChannelIndex == channelIndex);

            if (position == null)
                return Unavailable;

            // Parameters are fetched only after a cached position is found, so an output with no
            // slat data never queries the shutter service.
            var shutter = _shutterService.GetShutterChannelParameters(channelIndex);

            return Extension.Elvotix.Model.Shutter.DataRenderers.RenderSlatPosition(shutter.OperatingMode, position.Value);
        }

        /// <summary>
        /// Reads the shutter status-of-operation byte for the output's channel. Either of the two
        /// lowest bits marks motion. For example, value 2 sets bit 1 and gives Emphasize, while
        /// value 4 sets neither bit and gives Positive.
        /// </summary>
        protected Status GetMotorInMotionStatus(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated || outputMode == OutputConfiguration.Switching)
                return Status.Hidden;

            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var statusOfOperation = _statuesOfOperationDictionary
               .SelectMany(x => x.Value)
               .FirstOrDefault(x => x.ChannelIndex == channelIndex);

            if (statusOfOperation == null)
                return Status.Hidden;

            return BitUtils.IsBitSet(statusOfOperation.Value, 0) || BitUtils.IsBitSet(statusOfOperation.Value, 1) ? Status.Emphasize : Status.Positive;
        }

        /// <summary>
        /// This is the mirror of the shutter getters: shutter and deactivated outputs are hidden,
        /// so only switching outputs show a contact state.
        /// </summary>
        protected Status GetSwitchingContact(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated || outputMode == OutputConfiguration.Shutter)
                return Status.Hidden;

            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            var switchingStatus = _switchingStatusesDictionary
               .SelectMany(x => x.Value)
               .FirstOrDefault(x => x.ChannelIndex == channelIndex);

            if (switchingStatus == null)
                return Status.Hidden;

            // Only exactly 1 counts as closed. Any other value, such as 0 or 2, shows Positive.
            return switchingStatus.Value == 1 ? Status.Emphasize : Status.Positive;
        }

        /// <summary>
        /// Deactivated outputs are hidden. Shutter outputs combine the device-wide alarm summary
        /// with the per-channel mask bytes, and every other output reads the switching priority
        /// bitfield.
        /// </summary>
        protected Status GetPriorityOverrideActive(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated)
                return Status.Hidden;

            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);
            if (outputMode == OutputConfiguration.Shutter)
            {
                // A device-wide alarm Warning wins before any per-channel data is needed, so it
                // shows even when the masks have not been read.
                if (_shutterAlarmStatus == Status.Warning)
                    return Status.Warning;

                var weatherSafetyAlarmsMask1 = _weatherSafetyAlarmsMask1Dictionary
                    .SelectMany(x => x.Value)
                    .FirstOrDefault(x => x.ChannelIndex == channelIndex);

                var weatherSafetyAlarmsMask2 = _weatherSafetyAlarmsMask2Dictionary
                    .SelectMany(x => x.Value)
                    .FirstOrDefault(x => x.ChannelIndex == channelIndex);

                // Both mask values must be cached. If either is missing the cell stays hidden,
                // unless the earlier Warning check already returned.
                if (weatherSafetyAlarmsMask1 == null || weatherSafetyAlarmsMask2 == null)
                    return Status.Hidden;


                var currentShutter = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));

                // When the channel has weather safety alarms disabled, the result is Positive even
                // if the device-wide summary is Negative or a mask bit is set.
                if (!currentShutter.IsFunctionWeatherSafetyAlarmsEnabled)
                    return Status.Positive;

                var shutterTemplate = _shutterTemplateService.GetShutterTemplateChannelParameters();
                // A channel set to use the template takes the template's alarm priority order;
                // otherwise it uses its own order.
                var prioritySequenceOfAlarms = currentShutter.UseSafetyWeatherAlarmsTemplate ? shutterTemplate.PrioritySequenceOfAlarms : currentShutter.PrioritySequenceOfAlarms;

                var security = _securityService.GetSecurityParameters();
                var weatherAlarmsPriorityOrder = security.WeatherAlarmsPriorityOrder;

                // The first mask byte can produce Warning and the second only Negative. That gives
                // the precedence: any Warning, then a Negative from the device summary or the
                // masks, then Positive.
                var localForcedAndBlockStatus = GetForcedAndBlockStatus(weatherSafetyAlarmsMask1.Value, weatherSafetyAlarmsMask2.Value, prioritySequenceOfAlarms);

                if (localForcedAndBlockStatus == Status.Warning)
                    return Status.Warning;

                if (_shutterAlarmStatus == Status.Negative || localForcedAndBlockStatus == Status.Negative)
                    return Status.Negative;

                return Status.Positive;
            }
            else
            {
                var priorityStatus = _switchingPrioritiesDictionary
                    .SelectMany(x => x.Value)
                    .FirstOrDefault(x => x.ChannelIndex == channelIndex);

                if (priorityStatus == null)
                    return Status.Hidden;

                // Keeps the last four bytes of the array. A 6-byte value skips 2 and uses bytes 2
                // to 5. If the array has fewer than four bytes, Skip gets a negative count, skips
                // nothing, and all bytes are passed on.
                var priorityBitfield = new SwitchPriorityBitfield(priorityStatus.Value.Skip(priorityStatus.Value.Count() - 4).Take(4).ToArray());
                return priorityBitfield.PriorityStatus;
            }
        }

        /// <summary>
        /// Maps the alarm priority order to the bit positions of the forced and block flags in the
        /// mask bytes. In every case, each bit index equals that word's zero-based place in the
        /// mode name. For example, WeatherForcedBlock gives forced bit 1 and block bit 2. Any mode
        /// not listed gives Positive without reading the bits.
        /// </summary>
        private Status GetForcedAndBlockStatus(byte forcedAndBlockBits, byte mirerenForcedAndBlockBits, PrioritySequenceOfAlarmsMode prioritySequenceOfAlarms)
        {
            if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.WeatherBlockForced)
            {
                return GetForcedAndBlockStatus(
                    forcedAndBlockBits,
                    mirerenForcedAndBlockBits,
                    2,
                    1);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.WeatherForcedBlock)
            {
                return GetForcedAndBlockStatus(
                    forcedAndBlockBits,
                    mirerenForcedAndBlockBits,
                    1,
                    2);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.BlockWeatherForced)
            {
                return GetForcedAndBlockStatus(
                    forcedAndBlockBits,
                    mirerenForcedAndBlockBits,
                    2,
                    0);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.BlockForcedWeather)
            {
                return GetForcedAndBlockStatus(
                    forcedAndBlockBits,
                    mirerenForcedAndBlockBits,
                    1,
                    0);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.ForcedWeatherBlock)
            {
                return GetForcedAndBlockStatus(
                    forcedAndBlockBits,
                    mirerenForcedAndBlockBits,
                    0,
                    2);
            }
            else if (prioritySequenceOfAlarms == PrioritySequenceOfAlarmsMode.ForcedBlockWeather)
            {
                return GetForcedAndBlockStatus(
                    forcedAndBlockBits,
                    mirerenForcedAndBlockBits,
                    0,
                    1);
            }

            return Status.Positive;
        }

        /// <summary>
        /// The first byte takes precedence: its forced or block bit gives Warning. Only when both
        /// are clear are the same bits checked in the second byte, giving Negative. For example,
        /// with forced bit 1 and block bit 2, a first byte of 0b100 gives Warning whatever the
        /// second byte holds, and 0 then 0b010 gives Negative.
        /// </summary>
        private Status GetForcedAndBlockStatus(byte forcedAndBlockBits, byte mirerenForcedAndBlockBits, byte forcedOperationBit, byte blockOperationBit)
        {
            var isLocalForced = BitUtils.IsBitSet(forcedAndBlockBits, forcedOperationBit);
            if (isLocalForced)
            {
                return Status.Warning;
            }
            else
            {
                var isLocalBlocked = BitUtils.IsBitSet(forcedAndBlockBits, blockOperationBit);
                if (isLocalBlocked)
                {
                    return Status.Warning;
                }
                else
                {
                    var isMirerenForced = BitUtils.IsBitSet(mirerenForcedAndBlockBits, forcedOperationBit) ? Status.Negative : Status.Positive;
                    if (isMirerenForced == Status.Negative)
                        return Status.Negative;

                    var isMirerenBlocked = BitUtils.IsBitSet(mirerenForcedAndBlockBits, blockOperationBit) ? Status.Negative : Status.Positive;
                    if (isMirerenBlocked == Status.Negative)
                        return Status.Negative;

                    return Status.Positive;
                }
            }
        }

        /// <summary>
        /// Drops the first four bytes before decoding, and the decoder reads five bytes after them.
        /// So data must have at least nine bytes, or indexing throws. The result applies to every
        /// shutter output the next time the priority row is updated.
        /// </summary>
        public void UpdateWeatherSafetyAlarms(byte[] data)
        {
            _shutterAlarmStatus = GetShutterAlarmStatus(data.Skip(4).ToArray());
        }

        /// <summary>
        /// Bit 0 of any of the five bytes gives Warning, and only then is bit 4 checked, giving
        /// Negative. For example, wind byte 0x10 with rain byte 0x01 gives Warning, because every
        /// bit 0 check runs before any bit 4 check.
        /// </summary>
        private Status GetShutterAlarmStatus(byte[] data)
        {
            var windTableAlarms = data[0];
            if (BitUtils.IsBitSet(windTableAlarms, 0))
                return Status.Warning;

            var rainTableAlarms = data[1];
            if (BitUtils.IsBitSet(rainTableAlarms, 0))
                return Status.Warning;

            var tempTableAlarms = data[2];
            if (BitUtils.IsBitSet(tempTableAlarms, 0))
                return Status.Warning;

            var dawnTableAlarms = data[3];
            if (BitUtils.IsBitSet(dawnTableAlarms, 0))
                return Status.Warning;

            var hailTableAlarms = data[4];
            if (BitUtils.IsBitSet(hailTableAlarms, 0))
                return Status.Warning;

            if (BitUtils.IsBitSet(windTableAlarms, 4))
                return Status.Negative;

            if (BitUtils.IsBitSet(rainTableAlarms, 4))
                return Status.Negative;

            if (BitUtils.IsBitSet(tempTableAlarms, 4))
                return Status.Negative;

            if (BitUtils.IsBitSet(dawnTableAlarms, 4))
                return Status.Negative;

            if (BitUtils.IsBitSet(hailTableAlarms, 4))
                return Status.Negative;

            return Status.Positive;
        }

        /// <summary>
        /// Builds the two actions for one output's button cell. Deactivated outputs get no actions
        /// and a collapsed cell. Shutter outputs move up, then down. Switching outputs set the
        /// status to false, then true, and also differ in the fourth constructor argument.
        /// </summary>
        public Buttons SetButtons(int output)
        {
            var outputMode = Device.GetOutputConfiguration((byte)output);

            if (outputMode == OutputConfiguration.Deactivated)
                return new Buttons(null, null, Visibility.Collapsed, false, _eventAggregator);

            // The channel index is captured in the closures when the cell is built, so a later
            // change of output configuration needs the rows rebuilt.
            var channelIndex = Device.GetSwitchShutterChannelIndex((byte)output);

            if (outputMode == OutputConfiguration.Shutter)
            {
                return new Buttons(() =>
                {
                    // The service's return value is treated as whether the command is enabled.
                    // Only false triggers the information box.
                    var isEnabled = _shutterService.MoveUp(channelIndex);
                    ShowMessageBox(isEnabled);
                },
                () =>
                {
                    var isEnabled = _shutterService.MoveDown(channelIndex);
                    ShowMessageBox(isEnabled);
                }, Visibility.Visible, false, _eventAggregator);
            }
            else
            {
                return new Buttons(() =>
                {
                    var isEnabled = _switchingService.SetSwitchingStatus(channelIndex, false);
                    ShowMessageBox(isEnabled);
                },
                () =>
                {
                    var isEnabled = _switchingService.SetSwitchingStatus(channelIndex, true);
                    ShowMessageBox(isEnabled);
                }, Visibility.Visible, true, _eventAggregator);
            }
        }

        /// <summary>
        /// Shows nothing on success. The message text comes from the localized resources, with an
        /// empty caption.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        /// <summary>
        /// Replaces the whole row collection, so any earlier rows are dropped. The header strings
        /// here are the keys the read handlers search for, so renaming one needs the same change in
        /// its handler.
        /// </summary>
        public override void AddRows()
        {
            // This snapshot is used only when the rows are created; the handlers pass a fresh list
            // of available outputs on each refresh.
            var unrestrictedOutputs = Device.GetAvailableOutputs().ToArray();
            Rows = new ObservableCollection<OverviewRowBase>
            {
                new OutputLabelsRow(Device, LocalizableStrings.Messages["Channel"].ToString()),
                new TextRow(Device, LocalizableStrings.Messages["OperatingMode"].ToString(), unrestrictedOutputs, GetOperatingMode, RowCategory.Plain),
                new ButtonsRow(Device, LocalizableStrings.Messages["SwitchMove"].ToString(), unrestrictedOutputs, SetButtons, RowCategory.Plain),
            };

            // Shading rows exist only on devices with shutter function. The shutter read handlers
            // depend on this to find their rows.
            if (Device.Capabilities.HasShutterFunction)
            {
                Rows.Add(new HeaderRow(Device, LocalizableStrings.Messages["StatusShadingOutputs"].ToString()));
                Rows.Add(new TextRow(Device, LocalizableStrings.Messages["StatusCurrentPosition"].ToString(), unrestrictedOutputs, GetShutterPosition, RowCategory.Shading));
                Rows.Add(new TextRow(Device, LocalizableStrings.Messages["StatusCurrentPositionSlats"].ToString(), unrestrictedOutputs, GetSlatPosition, RowCategory.Shading));
                Rows.Add(new StatusRow(Device, LocalizableStrings.Messages["MotorInMotion"].ToString(), unrestrictedOutputs, GetMotorInMotionStatus, RowCategory.Shading));
            }

            Rows.Add(new HeaderRow(Device, LocalizableStrings.Messages["StatusSwitchingOutputs"].ToString()));
            Rows.Add(new StatusRow(Device, LocalizableStrings.Messages["StatusSwitchingContact"].ToString(), unrestrictedOutputs, GetSwitchingContact, RowCategory.Switching));
            Rows.Add(new HeaderRow(Device, LocalizableStrings.Messages["Priority"].ToString()));
            // The priority row is always present, because GetPriorityOverrideActive handles both
            // shutter and switching outputs.
            Rows.Add(new StatusRow(Device, LocalizableStrings.Messages["PriorityOverrideActive"].ToString(), unrestrictedOutputs, GetPriorityOverrideActive, RowCategory.Plain));
        }

        /// <summary>
        /// With Rows null, the read handlers still fill their caches but skip the refresh, until
        /// AddRows builds the rows again.
        /// </summary>
        public override void RemoveRows()
        {
            Rows = null;
        }

        /// <summary>
        /// Detaches every handler attached in the constructor. Without this, the services would
        /// keep this instance reachable and keep calling its handlers. The caches and the alarm
        /// summary are not cleared.
        /// </summary>
        public override void OnLeave()
        {
            _shutterService.ReadAllBlindsPositionEvent -= ShutterService_ReadAllBlindPosition;
            _shutterService.ReadAllSlatsPositionEvent -= ShutterService_ReadAllSlatsPositionEvent;
            _shutterService.ReadAllSlatusesOfOperationEvent -= ShutterService_ReadAllSlatusesOfOperationEvent;
            _shutterService.ReadAllWeatherSafetyAlarmsMask1Event -= ShutterService_ReadAllWeatherSafetyAlarmsMask1Event;
            _shutterService.ReadAllWeatherSafetyAlarmsMask2Event -= ShutterService_ReadAllWeatherSafetyAlarmsMask2Event;

            _switchingService.ReadAllSwitchingStatusEvent -= SwitchingService_ReadAllSwitchingStatusEvent;
            _switchingService.ReadAllPriorityStatesEvent -= SwitchingService_ReadAllPriorityStatesEvent;
            _switchingService.ReadAllStatusesOfOperationEvent -= SwitchingService_ReadAllStatusesOfOperationEvent;
        }
    }
}
