/*
 * Bundles the five lookup tables a view uses to show enum choices as text, covering dimming modes,
 * selected and unselected brightness levels, emergency converters and fade times.
 */
using Extension.DALI.Model;
using System.Collections.Generic;

namespace Extension.DALI.Model
{
    public class DaliViewSettings
    {
        /// <summary>
        /// The private setters mean only the constructor assigns these properties, but callers can
        /// still add, remove or change entries through the dictionaries they return.
        /// </summary>
        public Dictionary<DimmingMode, string> DimmingModes { get; private set; }
        public Dictionary<BrightnessLevelSelected, string> BrightnessLevelSelectedModes { get; private set; }
        public Dictionary<BrightnessLevelUnselected, string> BrightnessLevelUnselectedModes { get; private set; }
        public Dictionary<EmergencyConverters, string> EmergencyConverters { get; private set; }
        public Dictionary<FadeTime, string> FadeTimes { get; private set; }

        /// <summary>
        /// Stores the given dictionary references without null checks or copies, so later changes
        /// the caller makes to them show up here.
        /// </summary>
        public DaliViewSettings(
            Dictionary<DimmingMode, string> dimmingModes,
            Dictionary<BrightnessLevelSelected, string> brightnessLevelSelectedModes,
            Dictionary<BrightnessLevelUnselected, string> brightnessLevelUnselectedModes,
            Dictionary<EmergencyConverters, string> emergencyConverters,
            Dictionary<FadeTime, string> fadeTimes)
        {
            DimmingModes = dimmingModes;
            BrightnessLevelSelectedModes = brightnessLevelSelectedModes;
            BrightnessLevelUnselectedModes = brightnessLevelUnselectedModes;
            EmergencyConverters = emergencyConverters;
            FadeTimes = fadeTimes;
        }
    }

}
