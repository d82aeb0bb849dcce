/*
 * View model for a PWM-driven valve, which labels itself with a localized name of its PWM type,
 * read from the channel's valve configuration at ValveIndex.
 */
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model.Configuration.Outputs;
using Extension.Hvac.Model.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Extension.Hvac.ViewModels.Valves
{
    /// <summary>
    /// View Model for valve driven with PWM
    /// </summary>
    public class ValvePwmViewModel : ValveViewModelBase
    {
        /// <summary>
        /// Fixed at Collapsed, since nothing in this class assigns it.
        /// </summary>
        public System.Windows.Visibility LimitsVisibility { get; } = Visibility.Collapsed;

        // Read from the configuration, as the base constructor renders it into the caption before this constructor runs.
        public ValvePwmType ValvePwmType => ((ValvePwmConfiguration)Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ValvesConfigurations.ValvesConfigurations.ElementAt(ValveIndex)).ValvePwmType;
        
        public ValvePwmViewModel(byte channel, byte valveIndex, IHvacDevice device, IEnumerable<byte> outputs) : base(device, channel, valveIndex, outputs.ToArray())
        {
        }

        /// <summary>
        /// Thermoelectric, three-point and two-point types map to localized message entries. Any
        /// other type yields an empty string, leaving the type part of the caption blank.
        /// </summary>
        protected override string RenderValveType()
        {
            switch (ValvePwmType)
            {
                case ValvePwmType.Thermoelectric: return LocalizableStrings.Messages["ThermoelectricValve"].ToString();    
                case ValvePwmType.ThreePoint: return LocalizableStrings.Messages["ThreePoint"].ToString();
                case ValvePwmType.TwoPoint: return LocalizableStrings.Messages["TwoPoint"].ToString();
                default: return string.Empty; 
            }
        }
    }
}
