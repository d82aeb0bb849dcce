/*
 * Returns the tool's display name, with a separate name used only for the T64 branding mode.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Fca;

public class PluginDescription : IPluginDescription
{
    public string GetPluginDescription(BrandingMode mode)
    {
        if (mode == BrandingMode.T64)
        {
            return "6164 i-bus® Tool";
        }

        return "FCA/S i-bus® Tool";
    }
}
