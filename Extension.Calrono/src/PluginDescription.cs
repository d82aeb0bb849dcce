/*
 * Names the plug-in for the host: Jaeger branding gets the 6187-104 title, and every other mode
 * gets the LK/S title.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Calrono
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode) => mode switch
        {
            BrandingMode.Jaeger => "6187-104 i-bus® Tool",
            _ => "LK/S i-bus® Tool"
        };
    }
}
