/*
 * Returns one fixed product description for each of the two branding variants, through the plugin
 * description interface.
 */
using System;

using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza
{
    public class PluginDescription : IPluginDescription
    {
        public String DRAVEVIOPluginDescription
        {
            get { return "LANVAZA/S i-bus® Tool"; }
        }

        public String BJEPluginDescription
        {
            get { return "6196 i-bus® Tool"; }
        }

        public string GetPluginDescription(BrandingMode mode)
        {
            return mode == BrandingMode.Jaeger ? BJEPluginDescription : DRAVEVIOPluginDescription;
        }
    }
}
