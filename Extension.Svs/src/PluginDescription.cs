/*
 * Returns the tool's description text, choosing between two fixed strings by branding mode. Any
 * mode other than BrandingMode.Jaeger gets the second string.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Svs
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            if (mode == BrandingMode.Jaeger)
            {
                return "6180 i-bus® Tool";
            }

            return "SV/S i-bus® Tool";
        }
    }
}
