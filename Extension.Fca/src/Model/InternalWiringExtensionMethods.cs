/*
 * Extension methods that turn an InternalWiring value into an active or inactive status and a
 * localized display label.
 */
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Fca.Localization;
using lanleLor.Utils;
using System.Globalization;

namespace lanleLor.Fca.Model
{
    public static class InternalWiringExtensionMethods
    {
        public static Status GetStatus(this InternalWiring internalWiring)
        {
            return internalWiring == InternalWiring.NoInternalWiring ? Status.Inactive : Status.Active;
        }

        public static string Render(this InternalWiring internalWiring)
        {
            // Any value other than NoInternalWiring becomes a letter found by offsetting 'E' by
            // the enum's integer value; NoInternalWiring leaves only the localized Output label
            // and a trailing space.
            var rendered = internalWiring == InternalWiring.NoInternalWiring ? string.Empty : 'E'.Offset((int)internalWiring).ToString(CultureInfo.InvariantCulture);
            return $"{LocalizableStrings.Messages["Output"]} {rendered}";
        }
    }
}
