/*
 * Builds the detailed parameter grid for the channels. It creates column headers from the element
 * count, then gives the base two tables keyed by property name: one for value converters and one
 * for cell context types. The base uses them to build rows for each device info property from the
 * per-channel data. Text goes through a lookup that returns the localized message when one exists
 * and the key itself otherwise. The empty GridCellContext subclasses at the end differ only by
 * type, which is what the cell table maps names to.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Data;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Localization;
using lanleLor.Lanvaza.ValueConverters;

#endregion

namespace lanleLor.Lanvaza.ViewModels
{
    public sealed class LanvazaDetailedParamsViewModel : DetailedParamsViewModelBase
    {
        public LanvazaDetailedParamsViewModel(DataExtension dataExtension, CommonData commonData, byte elements, List<DeviceInfoProperty> deviceInfoProperty )
                : base( s => LocalizableStrings.Messages.Contains( s ) ? LocalizableStrings.Messages[s].ToString( ) : s )
        {
            // The base builds the headers from the number of elements, starting at the letter 'A'.
            CreateColumnHeaders( elements, 'A' );
            // One converter instance is shared by every property that maps to it; only the travel
            // time converter needs the data extension and common data.
            var totalTravelTimeConverter = new TotalTravelTimeConverter( dataExtension, commonData );
            var statusErrorValueConverter = new StatusErrorValueConverter( );
            var slatsValueToPercentageConverter = new SlatsValueToPercentageConverter( );

            // This table and gridCellList are separate, and a name may be in both:
            // TotalTravelTimeUp, for example, gets the travel time converter here and a
            // mode-dependent text cell there.
            var valueConvertList = new Dictionary<string, IValueConverter>
            {
                {"Mode", new ModeValueConverter( )},
                {"MotorError", statusErrorValueConverter},
                {"TotalTravelTimeUp", totalTravelTimeConverter},
                {"TotalTravelTimeDown", totalTravelTimeConverter},
                {"RoomTemperature", new EIS5ValueConverter( )},
                {"PositiveControlActive", statusErrorValueConverter},
                {"LockActive", statusErrorValueConverter},
                {"PositionHeight", slatsValueToPercentageConverter},
                {"PositionSlat", slatsValueToPercentageConverter},
                {"PositionHeightAutomatic", slatsValueToPercentageConverter},
                {"PositionSlatAutomatic", slatsValueToPercentageConverter},
            };

            // Several names share one context type; the three wind alarms, for example, all use
            // LanvazaWindGridCellContext. A dictionary initializer throws ArgumentException on a
            // repeated key, so each name may appear only once.
            var gridCellList = new Dictionary<string, Type>
            {
                {"RainAlarmActive", typeof(LanvazaRainGridCellContext)},
                {"WindAlarm1Active", typeof(LanvazaWindGridCellContext)},
                {"WindAlarm2Active", typeof(LanvazaWindGridCellContext)},
                {"WindAlarm3Active", typeof(LanvazaWindGridCellContext)},
                {"FrostAlarmActive", typeof(LanvazaSnowGridCellContext)},
                {"PositionHeightAutomatic", typeof(LanvazaModeDependentGridTextCellContext)},
                {"PositionSlatAutomatic", typeof(LanvazaModeDependentGridTextCellContext )},
                {"SlatSteps", typeof( LanvazaModeDependentGridTextCellContext )},
                {"SlatTurnTime", typeof( LanvazaModeDependentGridTextCellContext )},
                {"TotalTravelTimeDown", typeof( LanvazaModeDependentGridTextCellContext )},
                {"TotalTravelTimeUp", typeof( LanvazaModeDependentGridTextCellContext )},
                {"AutoDisableActive", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"CoolingActive", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"DisableEnableDirectOperation", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"HeatingActive", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"HeatingCoolingActive", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"LowerEndPosition", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"MotorInMotionProcessed", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"Position1", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"Position2", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"Position3", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"Position4", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"PresencesActive", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"PresencesActiveProcessed", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"SunActive", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"SunProtectionActive", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"UpperEndPosition", typeof( LanvazaModeDependentGridStatusCellContext )},
                {"AutomaticActive", typeof(DefaultGridStatusCellContext )},
                {"LimitedTravelRange", typeof(DefaultGridStatusCellContext )},
                {"LockActive", typeof(DefaultGridStatusCellContext )},
                {"ManualOperatingActive", typeof(DefaultGridStatusCellContext )},
                {"MotorError", typeof(DefaultGridStatusCellContext )},
                {"PositionValid", typeof(DefaultGridStatusCellContext )},
                {"PositiveControlActive", typeof(DefaultGridStatusCellContext )},
                {"SlatValid", typeof(DefaultGridStatusCellContext )},
                {"WeatherAlarm", typeof(LanvazaWeatherAlarmGridCellContext)},
            };

            // The fourth argument is null; the data rows come from DataExt, one entry per channel.
            CreateItemsSource( deviceInfoProperty, dataExtension.DataExt, gridCellList, null, valueConvertList );
        }
    }

    /// <summary>
    /// These context classes carry no members of their own; each is told apart only by its type, as
    /// chosen in gridCellList.
    /// </summary>
    public class LanvazaRainGridCellContext : GridCellContext
    {
        
    }

    public class LanvazaWindGridCellContext : GridCellContext
    {
        
    }

    public class LanvazaSnowGridCellContext : GridCellContext
    {
        
    }
    public class LanvazaModeDependentGridTextCellContext : GridCellContext
    {
        
    }

    public class LanvazaModeDependentGridStatusCellContext : GridCellContext
    {
        
    }

    /// <summary>
    /// Mapped only to the WeatherAlarm property.
    /// </summary>
    public class LanvazaWeatherAlarmGridCellContext : GridCellContext
    {

    }
}
