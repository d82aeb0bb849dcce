/*
 * Returns the plugin's description text: one fixed string for the AppType3 branding mode and
 * another for every other mode.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Aax
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            switch (mode)
            {
                case BrandingMode.AppType3:
                    return "6192/20, 6192/40 i-bus® Tool";
                default:
                    return "AA/A2.1.2, AA/S4.1.2 i-bus® Tool";
            }
        }
    }
}
