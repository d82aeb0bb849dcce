/*
 * Assembles the settings object for the views from five newly built lookup tables, each mapping an
 * option enum value to the text shown for it. The tables are passed in this order: dimming modes,
 * selected brightness levels, unselected brightness levels, emergency converters and fade times.
 * Dimming-mode and emergency-converter labels are read from the localized message table at the
 * time ProvideConfiguration runs. The brightness and fade labels are fixed strings. Each call
 * builds new dictionaries.
 */
using System.Collections.Generic;
using Extension.DALI.Localization;
using Extension.DALI.Model;

namespace Extension.DALI.Utils
{
    public static class DaliViewSettingsConfigurator
    {
        public static DaliViewSettings ProvideConfiguration()
        {
            return new DaliViewSettings(ConfigureDimmingModes(),
                ConfigureBrightnessLevelSelectedModes(), 
                ConfigureBrightnessLevelUnselectedModes(),
                ConfigureEmergancyConverters(),
                ConfigureFadeTimes());
        }

        /// <summary>
        /// The cast requires each localized entry to be a string; an entry of any other type would
        /// throw InvalidCastException when the dictionary is built.
        /// </summary>
        private static Dictionary<DimmingMode, string> ConfigureDimmingModes()
        {
            return new Dictionary<DimmingMode, string>
            {
                {DimmingMode.Switching, (string)LocalizableStrings.Messages["Switching"]},
                {DimmingMode.Blinking, (string)LocalizableStrings.Messages["Blinking"]}
            };
        }

        private static Dictionary<BrightnessLevelSelected, string> ConfigureBrightnessLevelSelectedModes()
        {
            return new Dictionary<BrightnessLevelSelected, string>
            {
                {BrightnessLevelSelected.Bits0, "0%" },
                {BrightnessLevelSelected.Bits3, "1%" },
                {BrightnessLevelSelected.Bits13, "5%" },
                {BrightnessLevelSelected.Bits26, "10%" },
                {BrightnessLevelSelected.Bits52, "20%" },
                {BrightnessLevelSelected.Bits102, "40%" },
                {BrightnessLevelSelected.Bits153, "60%" },
                {BrightnessLevelSelected.Bits204, "80%" },
                {BrightnessLevelSelected.Bits255, "100%" },
            };
        }

        private static Dictionary<BrightnessLevelUnselected, string> ConfigureBrightnessLevelUnselectedModes()
        {
            // This table has the same percentage labels as the selected-level table, plus an extra
            // first entry shown as "No change".
            return new Dictionary<BrightnessLevelUnselected, string>
            {
                { BrightnessLevelUnselected.Bits253, "No change" },
                { BrightnessLevelUnselected.Bits0, "0%" },
                { BrightnessLevelUnselected.Bits3, "1%" },
                { BrightnessLevelUnselected.Bits13, "5%" },
                { BrightnessLevelUnselected.Bits26, "10%" },
                { BrightnessLevelUnselected.Bits52, "20%" },
                { BrightnessLevelUnselected.Bits102, "40%" },
                { BrightnessLevelUnselected.Bits153, "60%" },
                { BrightnessLevelUnselected.Bits204, "80%" },
                { BrightnessLevelUnselected.Bits255, "100%" },
            };
        }

        private static Dictionary<EmergencyConverters, string> ConfigureEmergancyConverters()
        {
            // These labels come from the localized table like the dimming modes, so they follow
            // whatever language the messages hold when this method runs.
            return new Dictionary<EmergencyConverters, string>
            {
                { EmergencyConverters.Bits0, (string)LocalizableStrings.Messages["ByIdentification"] },
                { EmergencyConverters.Bits1, (string)LocalizableStrings.Messages["ByFunctionTest"] }
            };
        }

        /// <summary>
        /// Only these three fade times are given labels.
        /// </summary>
        private static Dictionary<FadeTime, string> ConfigureFadeTimes()
        {
            return new Dictionary<FadeTime, string>
            {
                { FadeTime.Bits0, "0s" },
                { FadeTime.Bits2, "1s" },
                { FadeTime.Bits4, "2s" },
            };
        }
    }
}
