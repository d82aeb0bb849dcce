/*
 * Supplies the plugin's display description, which is the same text for every branding mode.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.AnalogDevice
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            return "Analoginput i-bus® Tool";
        }
    }
}
