/*
 * Builds the detailed-parameter grid for a blind actuator. It first creates column headers. It
 * then maps property names to value converters and to cell-context types, and hands both maps with
 * the device properties and per-channel data to CreateItemsSource. A property may appear in both
 * maps: LockActive and MotorError get a status converter and a default status cell, and the
 * automatic positions get a percentage converter and a mode-dependent text cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Localization;
using lanleLor.Lanvaza.ValueConverters;

namespace lanleLor.Lanvaza.ViewModels
{
    public sealed class LanvazaDetailedParamsViewModel : DetailedParamsViewModelBase
    {
        /// <summary>
        /// The localizer returns the localized message when LocalizableStrings.Messages has the
        /// key, and otherwise the key itself, so an untranslated name shows unchanged.
        /// </summary>
        public LanvazaDetailedParamsViewModel(DataExtension dataExtension, CommonData commonData, byte elements, List<DeviceInfoProperty> deviceInfoProperty) :
            base(localizedString => LocalizableStrings.Messages.Contains(localizedString) ? LocalizableStrings.Messages[localizedString].ToString() : localizedString)
        {
            // The number of elements and the starting character 'A' are passed on to build the
            // headers.
            CreateColumnHeaders(elements, 'A');

            // One instance of each converter is shared. The travel-time converter serves both up
            // and down times, the status converter serves three status properties, and the
            // percentage converter serves all four position properties.
            var totalTravelTimeConverter = new TotalTravelTimeConverter(dataExtension, commonData);
            var statusErrorValueConverter = new StatusErrorValueConverter();
            var slatValueToPercentageConverter = new SlatsValueToPercentageConverter();

            // The keys use the default case-sensitive string comparer, so they must match property
            // names exactly. A repeated key in this initializer throws ArgumentException when the
            // view model is constructed.
            var valueConverter = new Dictionary<string, IValueConverter>()
            {
                {"Mode", new ModeValueConverter()},
                {"MotorError", statusErrorValueConverter},
                {"TotalTravelTimeUp", totalTravelTimeConverter},
                {"TotalTravelTimeDown", totalTravelTimeConverter},
                {"RoomTemperature", new EIS5ValueConverter()},
                {"PositiveControlActive", statusErrorValueConverter},
                {"LockActive", statusErrorValueConverter},
                {"PositionHeight", slatValueToPercentageConverter},
                {"PositionSlat", slatValueToPercentageConverter},
                {"PositionHeightAutomatic", slatValueToPercentageConverter},
                {"PositionSlatAutomatic", slatValueToPercentageConverter}
            };

            // Each name maps to a cell-context type rather than an instance. Wind alarms 1 to 3
            // share one type, and mode-dependent entries split into text cells for positions and
            // travel times and status cells for flags.
            var gridCellContext0 = new Dictionary<string, Type>()
            {
                {"RainAlarmActive",      typeof (LanvazaRainGridCellContext)},
                {"WindAlarm1Active",   typeof (LanvazaWindGridCellContext)},
                {"WindAlarm2Active",   typeof (LanvazaWindGridCellContext)},
                {"WindAlarm3Active",   typeof (LanvazaWindGridCellContext)},
                {"FrostAlarmActive",     typeof (LanvazaSnowGridCellContext)},
                {"PositionHeightAutomatic",      typeof (LanvazaModeDependentGridTextCellContext)},
                {"PositionSlatAutomatic",      typeof (LanvazaModeDependentGridTextCellContext)},
                {"SlatSteps",      typeof (LanvazaModeDependentGridTextCellContext)},
                {"SlatTurnTime",   typeof (LanvazaModeDependentGridTextCellContext)},
                {"TotalTravelTimeDown",      typeof (LanvazaModeDependentGridTextCellContext)},
                {"TotalTravelTimeUp",      typeof (LanvazaModeDependentGridTextCellContext)},

                {"AutoDisableActive",              typeof (LanvazaModeDependentGridStatusCellContext)},
                {"CoolingActive",                  typeof (LanvazaModeDependentGridStatusCellContext)},
                {"DisableEnableDirectOperation",   typeof (LanvazaModeDependentGridStatusCellContext)},
                {"HeatingActive",                  typeof (LanvazaModeDependentGridStatusCellContext)},
                {"HeatingCoolingActive",           typeof (LanvazaModeDependentGridStatusCellContext)},
                {"LowerEndPosition",               typeof (LanvazaModeDependentGridStatusCellContext)},
                {"MotorInMotionProcessed",         typeof (LanvazaModeDependentGridStatusCellContext)},
                {"Position1",                      typeof (LanvazaModeDependentGridStatusCellContext)},
                {"Position2",                      typeof (LanvazaModeDependentGridStatusCellContext)},
                {"Position3",                      typeof (LanvazaModeDependentGridStatusCellContext)},
                {"Position4",                      typeof (LanvazaModeDependentGridStatusCellContext)},
                {"PresencesActive",                typeof (LanvazaModeDependentGridStatusCellContext)},
                {"PresencesActiveProcessed",       typeof (LanvazaModeDependentGridStatusCellContext)},
                {"SunActive",                      typeof (LanvazaModeDependentGridStatusCellContext)},
                {"SunProtectionActive",            typeof (LanvazaModeDependentGridStatusCellContext)},
                {"UpperEndPosition",               typeof (LanvazaModeDependentGridStatusCellContext)},

                {"AutomaticActive",                typeof (DefaultGridStatusCellContext)},
                {"LimitedTravelRange",             typeof (DefaultGridStatusCellContext)},
                {"LockActive",                     typeof (DefaultGridStatusCellContext)},
                {"ManualOperatingActive",          typeof (DefaultGridStatusCellContext)},
                {"MotorError",                     typeof (DefaultGridStatusCellContext)},
                {"PositionValid",                  typeof (DefaultGridStatusCellContext)},
                {"PositiveControlActive",          typeof (DefaultGridStatusCellContext)},
                {"SlatValid",                      typeof (DefaultGridStatusCellContext)},
                
                {"WeatherAlarm",               typeof (LanvazaWeatherAlarmGridCellContext)},
            };

            // Only the converter map and the cell-context map depend on property names; the
            // default column cell context is passed as null.
            CreateItemsSource(deviceInfoProperty, dataExtension.DataExt, gridCellContext0, valueConverter: valueConverter, defaultColumnCellContext: null);
        }
    }
}
