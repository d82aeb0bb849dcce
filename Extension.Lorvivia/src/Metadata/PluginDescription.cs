/*
 * Returns the plug-in's display text for a branding mode. Each of the two modes it checks gets its
 * matching device-name constant, and any other mode gets a fixed tool title that embeds the SUG/U
 * 1.1 name.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Lorvivia.Metadata
{
    internal class PluginDescription : IPluginDescription
    {
        internal const string DRAVEVIOProductRange = "SUG/U";
        internal const string MELMENEXProductRange = "6186";
        public const string DRAVEVIODeviceName = "SUG/U 1.1";
        public const string MELMENEXDeviceName = "6186/40";
        public const string QuasarioDeviceName = "SUG/U 1.41";

        public string GetPluginDescription(BrandingMode mode)
        {
            if (mode == BrandingMode.Melmenex)
                return MELMENEXDeviceName;

            if (mode == BrandingMode.Quasario)
                return QuasarioDeviceName;

            return "SUG/U 1.1 i-bus® Tool";
        }
    }
}
