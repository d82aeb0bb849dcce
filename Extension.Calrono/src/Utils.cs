/*
 * Looks up a localized message by key and returns the caller's fallback string if the lookup
 * throws.
 */
using lanleLor.Utils;

namespace lanleLor.Calrono
{
    internal static class Utils
    {
        internal static string TranslateSafely(string key, string fallbackValue)
        {
            try
            {
                return Localization.LocalizableStrings.Messages.TranslateSafely(key, fallbackValue);
            }
            catch
            {
                // Any exception is swallowed here.
                return fallbackValue;
            }
        }
    }
}
