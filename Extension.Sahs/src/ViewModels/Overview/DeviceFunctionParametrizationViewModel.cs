/*
 * Builds the rows of a per-output overview table for a device's shutter and switching functions.
 * AddRows fills Rows with label, header and text rows, and hands each text row a query that turns
 * one output into its cell text. Each query asks the device how the output is configured and
 * returns an empty string when it is not the kind (shutter or switching) that the row concerns.
 * Otherwise it reads the channel's parameters from a service, or the shared template's values when
 * the channel's matching template flag is set. The four services are resolved once in the
 * constructor and asked again on every query, and RemoveRows clears Rows until AddRows runs again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;

namespace Extension.Elvotix.ViewModels.Overview
{
    /// <summary>
    /// Device and Rows come from OverviewViewModelBase, which receives the device in the
    /// constructor. The query methods here read only from Device and the four service fields.
    /// </summary>
    public class DeviceFunctionParametrizationViewModel : OverviewViewModelBase
    {
        /// <summary>
        /// Supplies per-channel switching parameters, addressed by the channel index the device
        /// maps each output to.
        /// </summary>
        private readonly ISwitchingService _switchingService;
        /// <summary>
        /// Supplies per-channel shutter parameters, addressed the same way as the switching
        /// service.
        /// </summary>
        private readonly IShutterService _shutterService;
        /// <summary>
        /// Holds the switching template, whose values replace a channel's own when that channel's
        /// matching template flag is set.
        /// </summary>
        private readonly ISwitchingTemplateService _switchingTemplateService;
        /// <summary>
        /// Holds the shutter template, used in place of a channel's values whenever that channel's
        /// matching template flag is set.
        /// </summary>
        private readonly IShutterTemplateService _shutterTemplateService;

        /// <summary>
        /// Resolves the four services once from parameterServices and keeps them for the life of
        /// the view model. The queries call them each time they run and cache no results here.
        /// </summary>
        public DeviceFunctionParametrizationViewModel(SasDevice device, ISahParameterServices parameterServices)
            : base(device)
        {
            _switchingService = parameterServices.GetService<ISwitchingService>();
            _shutterService = parameterServices.GetService<IShutterService>();
            _switchingTemplateService = parameterServices.GetService<ISwitchingTemplateService>();
            _shutterTemplateService = parameterServices.GetService<IShutterTemplateService>();
        }

        #region Value queries for rows

        /// <summary>
        /// Shows the up travel time of a shutter output as minutes and seconds; for example 75
        /// seconds formats as "01:15 [mm:ss]". A switching output or any other configuration yields
        /// an empty string, so the cell stays blank.
        /// </summary>
        protected string GetTotalTravelTimeUp(int output)
        {
            // The int parameter is narrowed to byte for the device calls, matching the byte array
            // of outputs that AddRows gives each row.
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                // The output number is first mapped to a channel index, because the service is
                // addressed by channel rather than by output.
                var shutterModel = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                // UseDriveTemplate decides the source: when false the channel's own TravelTimeUp
                // is shown, and when true the template's value is shown.
                if (!shutterModel.UseDriveTemplate)
                    return TimeSpan.FromSeconds(shutterModel.TravelTimeUp).ToString(@"mm\:ss") + " [mm:ss]";

                // The template call takes no channel index, so every shutter output that uses the
                // drive template shows the same time.
                ShutterTemplate _shutterTemplateModel = _shutterTemplateService.GetShutterTemplateChannelParameters();
                return TimeSpan.FromSeconds(_shutterTemplateModel.TravelTimeUp).ToString(@"mm\:ss") + " [mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Same steps as GetTotalTravelTimeUp but for TravelTimeDown, with the same
        /// UseDriveTemplate switch and mm:ss format.
        /// </summary>
        protected string GetTotalTravelTimeDown(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                var shutterModel = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (!shutterModel.UseDriveTemplate)
                    return TimeSpan.FromSeconds(shutterModel.TravelTimeDown).ToString(@"mm\:ss") + " [mm:ss]";

                ShutterTemplate shutterTemplateModel = _shutterTemplateService.GetShutterTemplateChannelParameters();
                return TimeSpan.FromSeconds(shutterTemplateModel.TravelTimeDown).ToString(@"mm\:ss") + " [mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// TotalDurationOfSlatAdjustment is held in milliseconds and shown in seconds: 1500 becomes
        /// TotalSeconds 1.5 and the text "1.5 [s]". The decimal separator follows the current
        /// culture because ToString is called without a format provider.
        /// </summary>
        protected string GetSlatTurnTimeInS(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if(outputConfiguration == OutputConfiguration.Shutter)
            {
                var shutterModel = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));

                // Slat values follow UseBlindShutterTemplate, not UseDriveTemplate. A channel can
                // therefore take its travel times from the template while keeping its own slat
                // settings, or the other way round.
                if (!shutterModel.UseBlindShutterTemplate)
                    return TimeSpan.FromMilliseconds(shutterModel.TotalDurationOfSlatAdjustment).TotalSeconds.ToString() + " [s]";
                
                ShutterTemplate shutterTemplate = _shutterTemplateService.GetShutterTemplateChannelParameters();
                return TimeSpan.FromMilliseconds(shutterTemplate.TotalDurationOfSlatAdjustment).TotalSeconds.ToString() + " [s]";
            }
            else 
                return string.Empty;
        }
        /// <summary>
        /// Returns the slat step count as a bare number with no unit suffix. It comes from the
        /// channel, or from the template when UseBlindShutterTemplate is set.
        /// </summary>
        protected string GetNumberOfSlatSteps(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                var shutterModel = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));

                if (!shutterModel.UseBlindShutterTemplate)
                    return shutterModel.SlatSteps.ToString();

                ShutterTemplate shutterTemplate = _shutterTemplateService.GetShutterTemplateChannelParameters();
                return shutterTemplate.SlatSteps.ToString();
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Describes how a shutter output's height reacts to a sun event. A value of 0 reads the
        /// Sun0 settings, and any other value, such as the 1 that AddRows passes, reads the Sun1
        /// settings.
        /// </summary>
        protected string GetValueHeightForSun(int output, byte value)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                // The channel is always read first, because the sun protection enable flag and the
                // template flag both sit on the channel's own parameters, even when the displayed
                // values come from the template.
                var shutterModel = _shutterService.GetShutterChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));

                // When sun protection is off for the channel the cell is blank, whatever the
                // reaction modes hold.
                if (!shutterModel.IsFunctionSunProtectionEnabled)
                    return string.Empty;

                // UseAutomaticSunProtectionTemplate picks the source for both the reaction mode
                // and its scene or position, so these always come from the same object.
                if (!shutterModel.UseAutomaticSunProtectionTemplate)
                {
                    // Modes are tested in a fixed order. Down, Up, Stop and NoReaction map to
                    // localized words, and SceneAssignment puts SceneSun0 as an int into the
                    // localized scene text. Any mode not listed falls through to the height
                    // position as a percentage, so 40 gives "40%".
                    if (value == 0)
                    {
                        if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterModel.SceneSun0);
                        else
                            return string.Format("{0}%", shutterModel.PositionHeightForSun0);
                    }
                    else
                    {
                        // The same chain for Sun1, reading SceneSun1 and PositionHeightForSun1.
                        if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterModel.SceneSun1);
                        else
                            return string.Format("{0}%", shutterModel.PositionHeightForSun1);
                    }
                }
                else
                {
                    // The template branch applies the same mapping to the template's reaction
                    // modes, scenes and height positions.
                    ShutterTemplate shutterTemplate = _shutterTemplateService.GetShutterTemplateChannelParameters();
                    if (value == 0)
                    {
                        if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterTemplate.SceneSun0);
                        else
                            return string.Format("{0}%", shutterTemplate.PositionHeightForSun0);
                    }
                    else
                    {
                        if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterTemplate.SceneSun1);
                        else
                            return string.Format("{0}%", shutterTemplate.PositionHeightForSun1);
                    }
                }

            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Follows the same rules as GetValueHeightForSun but prints the slat position in the
        /// percentage case. The reaction modes and scenes are the same fields, so for a
        /// non-positional mode the height row and slat row show the same word or scene.
        /// </summary>
        protected string GetValueSlatForSun(int output, byte value)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Shutter)
            {
                var shutterModel = _shutterService.GetShutterChannelParameters((Device.GetSwitchShutterChannelIndex((byte)output)));

                if (!shutterModel.IsFunctionSunProtectionEnabled)
                    return string.Empty;

                // A shutter run without slat adjustment has no slat position to show. The cell is
                // blank in that case even when sun protection is enabled, and the disabled check
                // above blanks it as well.
                if (shutterModel.OperatingMode == Model.Shutter.OperatingMode.BlindShutterWithoutSlatAdjustment)
                    return string.Empty;

                if (!shutterModel.UseAutomaticSunProtectionTemplate)
                {
                    // Only the fallback differs from the height query: this branch prints
                    // PositionSlatForSun0 or PositionSlatForSun1.
                    if (value == 0)
                    {
                        if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterModel.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterModel.SceneSun0);
                        else
                            return string.Format("{0}%", shutterModel.PositionSlatForSun0);
                    }
                    else
                    {
                        if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterModel.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterModel.SceneSun1);
                        else
                            return string.Format("{0}%", shutterModel.PositionSlatForSun1);
                    }
                }
                else
                {
                    // The template branch reads the template's reaction modes, scenes and slat
                    // positions.
                    ShutterTemplate shutterTemplate = _shutterTemplateService.GetShutterTemplateChannelParameters();
                    if (value == 0)
                    {
                        if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterTemplate.ReactionOnSun0Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterTemplate.SceneSun0);
                        else
                            return string.Format("{0}%", shutterTemplate.PositionSlatForSun0);
                    }
                    else
                    {
                        if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Down)
                            return LocalizableStrings.Messages["Down"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Up)
                            return LocalizableStrings.Messages["Up"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.Stop)
                            return LocalizableStrings.Messages["Stop"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.NoReaction)
                            return LocalizableStrings.Messages["NoReaction"].ToString();
                        else if (shutterTemplate.ReactionOnSun1Mode == Model.Shutter.ReactionOnSunMode.SceneAssignment)
                            return string.Format(LocalizableStrings.Messages["SceneAssignmentNumber"].ToString(), (int)shutterTemplate.SceneSun1);
                        else
                            return string.Format("{0}%", shutterTemplate.PositionSlatForSun1);
                    }
                }
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the staircase lighting duration of a switching output. The cell is blank unless
        /// the channel's time function is StaircaseLighting, and seconds are shown as hours,
        /// minutes and seconds, so 3725 gives "01:02:05 [hh:mm:ss]".
        /// </summary>
        protected string GetDurationStaircaseLighting(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                // The time function is always read from the channel, even when the values come
                // from the template, so the template alone cannot make this cell show a value.
                if (switchingModel.TimeFunction != SwitchingTimeFunction.StaircaseLighting)
                    return string.Empty;

                // UseStaircaseLightingTemplate governs all four staircase rows together: duration,
                // retrigger, warning time and number of warnings.
                if (!switchingModel.UseStaircaseLightingTemplate)
                    return TimeSpan.FromSeconds(switchingModel.TimeStaircase).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return TimeSpan.FromSeconds(switchingTemplate.TimeStaircase).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the staircase warning time under the same time-function and template rules as the
        /// duration, in the same hh:mm:ss format.
        /// </summary>
        protected string GetWarningTime(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                var switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.StaircaseLighting)
                    return string.Empty;

                if (!switchingModel.UseStaircaseLightingTemplate)
                    return TimeSpan.FromSeconds(switchingModel.WarningTime).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return TimeSpan.FromSeconds(switchingTemplate.WarningTime).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// A RetriggerStaircaseOptions of 1 is shown as the not-retriggerable text. Any other value
        /// is passed into the RetriggerableX format, so 3 fills its placeholder with 3.
        /// </summary>
        protected string GetRettriggerable(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                Switching switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.StaircaseLighting)
                    return string.Empty;
                
                // The same value-to-text rule is applied to the template's option below, so both
                // sources display identically.
                if (!switchingModel.UseStaircaseLightingTemplate)
                    return switchingModel.RetriggerStaircaseOptions == 1 ? LocalizableStrings.Messages["NoRetriggerable"].ToString() : string.Format(LocalizableStrings.Messages["RetriggerableX"].ToString(), switchingModel.RetriggerStaircaseOptions);

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return switchingTemplate.RetriggerStaircaseOptions == 1 ? LocalizableStrings.Messages["NoRetriggerable"].ToString() : string.Format(LocalizableStrings.Messages["RetriggerableX"].ToString(), switchingTemplate.RetriggerStaircaseOptions);
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the number of warnings with an x suffix, so 2 gives "2x". The cell is blank
        /// outside the staircase time function.
        /// </summary>
        protected string GetOffOnChanges(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                Switching switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.StaircaseLighting)
                    return string.Empty;
                
                if (!switchingModel.UseStaircaseLightingTemplate)
                    return string.Format("{0}x", switchingModel.NumberOfWarnings);

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return string.Format("{0}x", switchingTemplate.NumberOfWarnings);
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the on-delay for outputs whose time function is DelayForSwitchingOnOff.
        /// UseOnOffDelayTemplate selects the channel or the template, and the seconds are formatted
        /// as hh:mm:ss.
        /// </summary>
        protected string GetDelayForSwitchingOn(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                Switching switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.DelayForSwitchingOnOff)
                    return string.Empty;

                if (!switchingModel.UseOnOffDelayTemplate)
                    return TimeSpan.FromSeconds(switchingModel.SwitchingDelayOn).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return TimeSpan.FromSeconds(switchingTemplate.SwitchingDelayOn).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the off-delay, the counterpart of GetDelayForSwitchingOn, under the same time
        /// function and the same UseOnOffDelayTemplate switch.
        /// </summary>
        protected string GetDelayForSwitchingOff(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                Switching switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.DelayForSwitchingOnOff)
                    return string.Empty;

                if (!switchingModel.UseOnOffDelayTemplate)
                    return TimeSpan.FromSeconds(switchingModel.SwitchingDelayOff).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return TimeSpan.FromSeconds(switchingTemplate.SwitchingDelayOff).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the flashing on-time, blank unless the time function is Flashing.
        /// UseFlashingTemplate selects the source for all three flashing rows.
        /// </summary>
        protected string GetTimeForOn(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                Switching switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.Flashing)
                    return string.Empty;

                if (!switchingModel.UseFlashingTemplate)
                    return TimeSpan.FromSeconds(switchingModel.BlinkingTimeOn).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return TimeSpan.FromSeconds(switchingTemplate.BlinkingTimeOn).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the flashing off-time, under the same Flashing and UseFlashingTemplate rules as
        /// the on-time.
        /// </summary>
        protected string GetTimeForOff(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                Switching switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.Flashing)
                    return string.Empty;

                if (!switchingModel.UseFlashingTemplate)
                    return TimeSpan.FromSeconds(switchingModel.BlinkingTimeOff).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return TimeSpan.FromSeconds(switchingTemplate.BlinkingTimeOff).ToString(@"hh\:mm\:ss") + " [hh:mm:ss]";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Shows the number of flashing impulses as a bare number with no unit, from the channel or
        /// the template.
        /// </summary>
        protected string GetNumberOfPulses(int output)
        {
            var outputConfiguration = Device.GetOutputConfiguration((byte)output);
            if (outputConfiguration == OutputConfiguration.Switching)
            {
                Switching switchingModel = _switchingService.GetSwitchingChannelParameters(Device.GetSwitchShutterChannelIndex((byte)output));
                if (switchingModel.TimeFunction != SwitchingTimeFunction.Flashing)
                    return string.Empty;

                if (!switchingModel.UseFlashingTemplate)
                    return switchingModel.NumberOfImpulses.ToString();

                SwitchingTemplate switchingTemplate = _switchingTemplateService.GetSwitchingTemplateChannelParameters();
                return switchingTemplate.NumberOfImpulses.ToString();
            }
            else
                return string.Empty;
        }
        #endregion

        /// <summary>
        /// Builds a new collection on each call and assigns it to Rows only after every row is
        /// added, so Rows never holds a partly filled list. A repeated call replaces the previous
        /// collection.
        /// </summary>
        public override void AddRows()
        {
            // The available outputs are taken once and shared by every text row, so all rows cover
            // the same outputs. Each row also gets a delegate that turns one output into its cell
            // text.
            byte[] outputs = Device.GetAvailableOutputs().ToArray();
            ObservableCollection<OverviewRowBase> list = new ObservableCollection<OverviewRowBase>();
            // The first row is built from the device and the Channel caption alone, without the
            // outputs or a query.
            list.Add(new OutputLabelsRow(Device, LocalizableStrings.Messages["Channel"].ToString()));

            // The operating mode row is the only text row in RowCategory.Plain; the shading rows
            // use Shading and the switching rows use Switching.
            list.Add(new TextRow(Device, LocalizableStrings.Messages["OperatingMode"].ToString(), outputs, GetOperatingMode, RowCategory.Plain));
            // The shading section is added only when the device reports a shutter function. The
            // switching sections below are always added, and their queries blank any cell whose
            // output is not configured for switching.
            if (Device.Capabilities.HasShutterFunction)
            {
                list.Add(new HeaderRow(Device, LocalizableStrings.Messages["ShadingPositioning"].ToString()));
                list.Add(new TextRow(Device, LocalizableStrings.Messages["TotalTravelTimeUp_mmss"].ToString(), outputs, GetTotalTravelTimeUp, RowCategory.Shading));
                list.Add(new TextRow(Device, LocalizableStrings.Messages["TotalTravelTimeDown_mmss"].ToString(), outputs, GetTotalTravelTimeDown, RowCategory.Shading));
                list.Add(new TextRow(Device, LocalizableStrings.Messages["SlatTurnTime_s"].ToString(), outputs, GetSlatTurnTimeInS, RowCategory.Shading));
                list.Add(new TextRow(Device, LocalizableStrings.Messages["NumberOfSlatSteps"].ToString(), outputs, GetNumberOfSlatSteps, RowCategory.Shading));

                list.Add(new HeaderRow(Device, LocalizableStrings.Messages["AutomaticControl"].ToString()));
                // Each lambda fixes the sun value for its row. The Sun1 pair comes before the Sun0
                // pair, and each pair shows height first, then slat.
                list.Add(new TextRow(Device, LocalizableStrings.Messages["ValueHeightForSun1"].ToString(), outputs, (output) => GetValueHeightForSun(output, 1), RowCategory.Shading));
                list.Add(new TextRow(Device, LocalizableStrings.Messages["ValuePositionForSun1"].ToString(), outputs, (output) => GetValueSlatForSun(output, 1), RowCategory.Shading));
                list.Add(new TextRow(Device, LocalizableStrings.Messages["ValueHeightForSun0"].ToString(), outputs, (output) => GetValueHeightForSun(output, 0), RowCategory.Shading));
                list.Add(new TextRow(Device, LocalizableStrings.Messages["ValuePositionForSun0"].ToString(), outputs, (output) => GetValueSlatForSun(output, 0), RowCategory.Shading));
            }

            // The three switching sections follow in the order staircase lighting, on/off delay,
            // flashing. Each section's queries only show values for outputs using that time
            // function.
            list.Add(new HeaderRow(Device, LocalizableStrings.Messages["StaircaseLighting"].ToString()));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["DurationStaircaseLighting"].ToString(), outputs, GetDurationStaircaseLighting, RowCategory.Switching));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["Retriggerable"].ToString(), outputs, GetRettriggerable, RowCategory.Switching));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["WarningTime"].ToString(), outputs, GetWarningTime, RowCategory.Switching));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["OffOnChanges"].ToString(), outputs, GetOffOnChanges, RowCategory.Switching));

            list.Add(new HeaderRow(Device, LocalizableStrings.Messages["OnOffDelay"].ToString()));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["DelayForSwitchingOn"].ToString(), outputs, GetDelayForSwitchingOn, RowCategory.Switching));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["DelayForSwitchingOff"].ToString(), outputs, GetDelayForSwitchingOff, RowCategory.Switching));

            list.Add(new HeaderRow(Device, LocalizableStrings.Messages["Flashing"].ToString()));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["TimeForOn"].ToString(), outputs, GetTimeForOn, RowCategory.Switching));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["TimeForOff"].ToString(), outputs, GetTimeForOff, RowCategory.Switching));
            list.Add(new TextRow(Device, LocalizableStrings.Messages["NumberOfImpulses"].ToString(), outputs, GetNumberOfPulses, RowCategory.Switching));
            Rows = list;
        }

        /// <summary>
        /// Drops the table by setting Rows to null; AddRows must run again before any rows exist.
        /// </summary>
        public override void RemoveRows()
        {
            Rows = null;
        }
    }
}
