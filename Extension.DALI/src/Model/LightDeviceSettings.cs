/*
 * Exposes the DALI settings of a light device as properties persisted through the settings manager
 * under fixed string keys. Each getter reads the stored value again, and each setter writes
 * straight through. The dimming mode is stored as its enum name, the byte values as bytes, and the
 * int properties are narrowed to a byte before storing.
 */
using System;
using Extension.DALI.Model;
using lanleLor.Configuration;

namespace Extension.DALI.Model
{
    public class LightDeviceSettings
    {
        private readonly ISettingsManager _settingsManager;

        public LightDeviceSettings(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public DimmingMode DimmingMode
        {
            get
            {
                // A missing or unparseable stored string fails TryParse and yields NotSet.
                // Enum.TryParse also accepts numeric strings such as "7", even if no member has
                // that value.
                if (!Enum.TryParse<DimmingMode>(_settingsManager.GetValue<string>("Dali dimming mode"), out var mode))
                {
                    mode = DimmingMode.NotSet;
                }
                return mode;
            }
            set => _settingsManager.SetValue("Dali dimming mode", value.ToString());
        }

        public byte FlashingPeriod
        {
            get => _settingsManager.GetValue<byte>("Dali flash period");
            set => _settingsManager.SetValue("Dali flash period", value);
        }

        public byte FadeTime
        {
            get => _settingsManager.GetValue<byte>("Dali dimming speed");
            set => _settingsManager.SetValue("Dali dimming speed", value);
        }

        public int BrightnessLevelSelected
        {
            get => _settingsManager.GetValue<byte>("Dali brightness level selected");
            // The int is cast to a byte before storing, so in an unchecked context 300 is stored
            // as 44 and read back as 44.
            set => _settingsManager.SetValue("Dali brightness level selected", (byte)value);
        }

        public int BrightnessLevelUnselected
        {
            get => _settingsManager.GetValue<byte>("Dali brightness level unselected");
            set => _settingsManager.SetValue("Dali brightness level unselected", (byte)value);
        }

        public int EmergencyConverterSelectionMode
        {
            get => _settingsManager.GetValue<byte>("DaliEmergencyConverterSelectionMode");
            // Stored as a byte like the brightness levels, so only 0 to 255 read back unchanged.
            set => _settingsManager.SetValue("DaliEmergencyConverterSelectionMode", (byte)value);
        }

        public string DaliSelectedGoMobileNetworkInterface
        {
            get => _settingsManager.GetValue<string>("DaliSelectedGoMobileNetworkInterface");
            set => _settingsManager.SetValue("DaliSelectedGoMobileNetworkInterface", value.ToString());
        }
    }
}
