/*
 * Shows every channel's state on one tab, as a table with one column per channel and one row per
 * value. The constructor lays the rows out in display order and adds the motor rows only when
 * supportedFeatures allows them. On entering the tab, the code clears the communication controller
 * and then schedules three low-priority reads per channel: device status, times and automatic
 * status. Each read's callback writes into row cells found by RowId. The status callback also
 * stores the channel's ChannelStatus, and the other two callbacks read that stored status to
 * decide by operating mode whether a value applies.
 */
using System.Linq;
using System.Windows;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Localization;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels.Overview
{
    internal class AllChannelOverviewViewModel : TabItemViewModelBase
    {
        /// <summary>
        /// Used only in OnEnter, to clear the controller and then take the scheduled reads.
        /// </summary>
        private readonly ICommunicationController _communicationController;
        /// <summary>
        /// Builds the three per-channel read operations; each one takes a callback that receives
        /// the parsed result.
        /// </summary>
        private readonly IOperationCreator _operationCreator;
        /// <summary>
        /// The list order is the display order and is fixed after construction. Update takes the
        /// first row with a matching RowId, and all three headers share RowId.Irrelevant.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IRowViewModel> Rows { get; }

        /// <summary>
        /// Latest status for each channel, indexed by channel number. The times and automatic
        /// callbacks read OperatingMode from here.
        /// </summary>
        public ChannelStatus[] ChannelStatuses { get; }

        public byte NumberOfChannels { get; }

        internal AllChannelOverviewViewModel(byte numberOfChannels, ICommunicationController communicationController,
            IOperationCreator operationCreator,
            SupportedFeatures supportedFeatures)
        {
            NumberOfChannels = numberOfChannels;
            // Creates one placeholder per channel from an empty byte array, with the index equal
            // to the channel number, so callbacks can store by cs.Channel. Any cs.Channel at or
            // above NumberOfChannels would be out of range.
            ChannelStatuses = Enumerable.Range(0, numberOfChannels)
                .Select(ch => new ChannelStatus((byte) ch, new byte[0])).ToArray();
            _communicationController = communicationController;
            _operationCreator = operationCreator;
            Caption = LocalizableStrings.Messages["All"].ToString();

            // Section headers carry only a caption; every other row gets a RowId, which is how
            // Update reaches it.
            var rows = new System.Collections.Generic.List<IRowViewModel>
            {
                new HeaderViewModel(numberOfChannels,
                    LocalizableStrings.Messages["StatusOfOutput"].ToString()),
                new TextRowViewModel(RowId.OperatingMode, numberOfChannels,
                    LocalizableStrings.Messages["OperatingMode"].ToString()),
                new StatusRowViewModel(RowId.WeatherSafetyAlarm, numberOfChannels,
                    LocalizableStrings.Messages["WeatherSafetyAlarms"].ToString()),
                new StatusRowViewModel(RowId.ManualOperation, numberOfChannels,
                    LocalizableStrings.Messages["ManualOperation"].ToString()),
                new StatusRowViewModel(RowId.AutomaticSunProtection, numberOfChannels,
                    LocalizableStrings.Messages["AutomaticSunProtection"].ToString()),
                new StatusRowViewModel(RowId.HeatingCoolingAutomatic, numberOfChannels,
                    LocalizableStrings.Messages["HeatingCoolingActive"].ToString())
            };

            // When this row is absent, Update for MotorInMotion finds no row and the
            // null-conditional call skips it, so the callback needs no feature check.
            if (supportedFeatures.HasManualStatus)
            {
                rows.Add(new StatusRowViewModel(RowId.MotorInMotion, numberOfChannels,
                    LocalizableStrings.Messages["MotorInMotion"].ToString()));
            }

            // The same applies to MotorError: with no row, its update is silently skipped.
            if (supportedFeatures.HasMotorError)
            {
                rows.Add(new StatusRowViewModel(RowId.MotorError, numberOfChannels,
                    LocalizableStrings.Messages["MotorError"].ToString()));
            }

            // The remaining sections follow in order: weather safety alarms, control (positions,
            // end positions and times), then automatic control.
            rows.AddRange(new IRowViewModel[]
            {
                new HeaderViewModel(numberOfChannels,
                    LocalizableStrings.Messages["WeatherSafetyAlarms"].ToString()),
                new CustomStatusRowViewModel(RowId.WindAlarm1, numberOfChannels,
                    LocalizableStrings.Messages["WindAlarm1Active"].ToString(),
                    AlarmType.Wind),
                new CustomStatusRowViewModel(RowId.WindAlarm2, numberOfChannels,
                    LocalizableStrings.Messages["WindAlarm2Active"].ToString(),
                    AlarmType.Wind),
                new CustomStatusRowViewModel(RowId.WindAlarm3, numberOfChannels,
                    LocalizableStrings.Messages["WindAlarm3Active"].ToString(),
                    AlarmType.Wind),
                new CustomStatusRowViewModel(RowId.RainAlarm, numberOfChannels,
                    LocalizableStrings.Messages["RainAlarmActive"].ToString(),
                    AlarmType.Rain),
                new CustomStatusRowViewModel(RowId.FrostAlarm, numberOfChannels,
                    LocalizableStrings.Messages["FrostAlarmActive"].ToString(),
                    AlarmType.Frost),
                new StatusRowViewModel(RowId.ForcedOperation, numberOfChannels,
                    LocalizableStrings.Messages["ForcedOperation"].ToString()),
                new StatusRowViewModel(RowId.Block, numberOfChannels,
                    LocalizableStrings.Messages["Block"].ToString()),
                new HeaderViewModel(numberOfChannels,
                    LocalizableStrings.Messages["ControlHeader"].ToString()),
                new TextRowViewModel(RowId.CurrentPositionSlat, numberOfChannels,
                    LocalizableStrings.Messages["PositionSlat"].ToString()),
                new TextRowViewModel(RowId.CurrentPositionHeight, numberOfChannels,
                    LocalizableStrings.Messages["PositionHeight"].ToString()),
                new StatusRowViewModel(RowId.UpperEndPosition, numberOfChannels,
                    LocalizableStrings.Messages["UpperEndPosition"].ToString()),
                new StatusRowViewModel(RowId.LowerEndPosition, numberOfChannels,
                    LocalizableStrings.Messages["LowerEndPosition"].ToString()),
                new TextRowViewModel(RowId.TotalTravelTimeUp, numberOfChannels,
                    LocalizableStrings.Messages["TotalTravelTimeUp"].ToString()),
                new TextRowViewModel(RowId.TotalTravelTimeDown, numberOfChannels,
                    LocalizableStrings.Messages["TotalTravelTimeDown"].ToString()),
                new TextRowViewModel(RowId.TotalDurationForTurningSlats, numberOfChannels,
                    LocalizableStrings.Messages["SlatTurnTime"].ToString()),
                new TextRowViewModel(RowId.NumberOfStepsToTurnSlat, numberOfChannels,
                    LocalizableStrings.Messages["SlatSteps"].ToString()),
                new HeaderViewModel(numberOfChannels,
                    LocalizableStrings.Messages["AutomaticControl"].ToString()),
                new StatusRowViewModel(RowId.DirectControlBlocked, numberOfChannels,
                    LocalizableStrings.Messages["DisableEnableDirectOperation"]
                        .ToString()),
                new StatusRowViewModel(RowId.AutomaticControlEnabled, numberOfChannels,
                    LocalizableStrings.Messages["AutoDisableActive"].ToString()),
                new StatusRowViewModel(RowId.Sun, numberOfChannels,
                    LocalizableStrings.Messages["SunActive"].ToString()),
                new TextRowViewModel(RowId.CurrentPossitionHeightForSun, numberOfChannels,
                    LocalizableStrings.Messages["ChangePositionHeightForSun"]
                        .ToString()),
                new TextRowViewModel(RowId.CurrentPositionSlatForSun, numberOfChannels,
                    LocalizableStrings.Messages["ChangePositionSlatForSun"]
                        .ToString()),
                new StatusRowViewModel(RowId.Presence, numberOfChannels,
                    LocalizableStrings.Messages["PresencesActive"].ToString()),
                new StatusRowViewModel(RowId.Heating, numberOfChannels,
                    LocalizableStrings.Messages["HeatingActive"].ToString()),
                new StatusRowViewModel(RowId.Cooling, numberOfChannels,
                    LocalizableStrings.Messages["CoolingActive"].ToString())
            });

            Rows = rows;
        }

        /// <summary>
        /// Boxes value and passes it to the row, whose UpdateValue casts it back to the row's
        /// element type. T must match that type exactly; for example, a string sent to a Status row
        /// throws InvalidCastException. A RowId that has no row is ignored.
        /// </summary>
        private void Update<T>(RowId rowId, byte channel, T value)
        {
            Rows.FirstOrDefault(r => r.RowId == rowId)?.UpdateValue(channel, value);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Runs before any scheduling, so the reads queued below come after the clear.
            _communicationController.Clear(false);
            // The byte counter matches the type of NumberOfChannels, and zero channels schedule
            // nothing. Four channels queue twelve operations.
            for (byte i = 0; i < NumberOfChannels; i++)
            {
                _communicationController.Schedule(_operationCreator.CreateReadDeviceStatusOperation(i,
                    cs =>
                    {
                        // The times and automatic callbacks read OperatingMode from this array, so
                        // they see this value only if this callback ran first. Otherwise they use
                        // the constructor's placeholder or a status from an earlier entry.
                        ChannelStatuses[cs.Channel] = cs;
                        // Looks up the mode's caption using its numeric value as a string key; for
                        // example, ShutterMode uses key "1".
                        Update(RowId.OperatingMode, cs.Channel,
                            LocalizableStrings.Messages[((int) cs.OperatingMode).ToString()].ToString());
                        // Any active alarm shows as Error here, while the individual alarm rows
                        // below show Signal.
                        Update(RowId.WeatherSafetyAlarm, cs.Channel,
                            cs.AnyAlarmActive ? Status.Error : Status.Ok);
                        Update(RowId.ManualOperation, cs.Channel, cs.ManualOperationActive ? Status.Signal : Status.Ok);
                        // FlapMode makes this Unknown whatever the flag says; otherwise true gives
                        // Signal and false gives Ok. The heating/cooling and motor-in-motion rows
                        // follow the same pattern.
                        Update(RowId.AutomaticSunProtection, cs.Channel,
                            cs.OperatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            cs.AutomaticSunProtection ? Status.Signal : Status.Ok);
                        Update(RowId.HeatingCoolingAutomatic, cs.Channel,
                            cs.OperatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            cs.HeatingCoolingActive ? Status.Signal : Status.Ok);
                        Update(RowId.MotorInMotion, cs.Channel, cs.OperatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            cs.MotorInMotion ? Status.Signal : Status.Ok);
                        // MotorError and Block report Error rather than Signal when set.
                        Update(RowId.MotorError, cs.Channel, cs.MotorError ? Status.Error : Status.Ok);
                        Update(RowId.WindAlarm1, cs.Channel, cs.WindAlarm1 ? Status.Signal : Status.Ok);
                        Update(RowId.WindAlarm2, cs.Channel, cs.WindAlarm2 ? Status.Signal : Status.Ok);
                        Update(RowId.WindAlarm3, cs.Channel, cs.WindAlarm3 ? Status.Signal : Status.Ok);
                        Update(RowId.RainAlarm, cs.Channel, cs.RainAlarm ? Status.Signal : Status.Ok);
                        Update(RowId.FrostAlarm, cs.Channel, cs.FrostAlarm ? Status.Signal : Status.Ok);
                        Update(RowId.ForcedOperation, cs.Channel, cs.ForcedOperation ? Status.Signal : Status.Ok);
                        Update(RowId.Block, cs.Channel, cs.LockActive ? Status.Error : Status.Ok);
                        // Slat and height text comes from DataRenderers; the height renderer
                        // receives the whole status, not just the mode.
                        Update(RowId.CurrentPositionSlat, cs.Channel,
                            DataRenderers.RenderSlatPosition(cs.OperatingMode, cs.PositionSlat));
                        Update(RowId.CurrentPositionHeight, cs.Channel,
                            DataRenderers.RenderHeightPosition(cs, cs.PositionHeight));
                        // The end-position rows hold Status values that DataRenderers computes
                        // from the mode and the height.
                        Update(RowId.UpperEndPosition, cs.Channel,
                            DataRenderers.ConvertToUpperPositionStatus(cs.OperatingMode, cs.PositionHeight));
                        Update(RowId.LowerEndPosition, cs.Channel,
                            DataRenderers.ConvertToLowerPositionStatus(cs.OperatingMode, cs.PositionHeight));
                        // This is inverted compared with the other rows: enabled direct operation
                        // shows Ok and disabled shows Signal. AutomaticControlEnabled below
                        // follows the same rule.
                        Update(RowId.DirectControlBlocked, cs.Channel,
                            cs.OperatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            cs.DirectOperationEnabled ? Status.Ok : Status.Signal);
                        Update(RowId.AutomaticControlEnabled, cs.Channel,
                            cs.OperatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            cs.AutomaticEnabled ? Status.Ok : Status.Signal);
                    }), Priority.Low);
                // The times result carries no mode, so its rows are gated on the stored
                // ChannelStatus.
                _communicationController.Schedule(_operationCreator.CreateReadTimesOperation(i,
                    tr =>
                    {
                        // Travel times are hidden with "-" only in FlapMode, while slat turn time
                        // and steps appear only in BlindsMode. For example, a ShutterMode channel
                        // shows both travel times but "-" in the two slat rows, and a FlapMode
                        // channel shows "-" in all four.
                        Update(RowId.TotalTravelTimeUp, tr.Channel,
                            ChannelStatuses[tr.Channel].OperatingMode == OperatingMode.FlapMode
                                ? "-"
                                : tr.TotalTravelTimeUp.ToString());
                        Update(RowId.TotalTravelTimeDown, tr.Channel,
                            ChannelStatuses[tr.Channel].OperatingMode == OperatingMode.FlapMode
                                ? "-"
                                : tr.TotalTravelTimeDown.ToString());
                        Update(RowId.TotalDurationForTurningSlats, tr.Channel,
                            ChannelStatuses[tr.Channel].OperatingMode != OperatingMode.BlindsMode
                                ? "-"
                                : tr.SlatTurnTime.ToString());
                        Update(RowId.NumberOfStepsToTurnSlat, tr.Channel,
                            ChannelStatuses[tr.Channel].OperatingMode != OperatingMode.BlindsMode
                                ? "-"
                                : tr.SlatSteps.ToString());
                    }), Priority.Low);
                _communicationController.Schedule(_operationCreator.CreateReadDeviceAutomaticStatusOperation(i,
                    result =>
                    {
                        // The mode is taken from the stored ChannelStatus and read once for all
                        // rows of this result.
                        var operatingMode = ChannelStatuses[result.Channel].OperatingMode;
                        Update(RowId.Sun, result.Channel, operatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            result.SunActive ? Status.Signal : Status.Ok);
                        // Height for sun is rendered with the stored ChannelStatus rather than the
                        // automatic result, and is hidden in FlapMode.
                        Update(RowId.CurrentPossitionHeightForSun, result.Channel,
                            operatingMode == OperatingMode.FlapMode
                                ? "-"
                                : DataRenderers.RenderHeightPosition(ChannelStatuses[result.Channel],
                                    result.PositionHeightAutomatic));
                        // Unlike the other rows here, slat for sun is shown only in BlindsMode and
                        // is "-" in every other mode, Unused included.
                        Update(RowId.CurrentPositionSlatForSun, result.Channel,
                            operatingMode == OperatingMode.BlindsMode
                                ? DataRenderers.RenderSlatPosition(operatingMode, result.PositionSlatAutomatic)
                                : "-");
                        // Presence, heating and cooling follow the pattern: FlapMode gives
                        // Unknown, otherwise the flag gives Signal or Ok.
                        Update(RowId.Presence, result.Channel, operatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            result.PresenceActive ? Status.Signal : Status.Ok);
                        Update(RowId.Heating, result.Channel, operatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            result.HeatingActive ? Status.Signal : Status.Ok);
                        Update(RowId.Cooling, result.Channel, operatingMode == OperatingMode.FlapMode ? Status.Unknown :
                            result.CoolingActive ? Status.Signal : Status.Ok);
                    }), Priority.Low);
            }
        }
    }
}
