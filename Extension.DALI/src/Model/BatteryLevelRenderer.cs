/*
 * Turns a raw battery byte into display text: 255 gives the localized not-available message, and
 * any other value a percentage followed by the raw byte.
 */
using Extension.DALI.Localization;
using System.Globalization;

namespace Extension.DALI.Model
{
    public static class BatteryLevelRenderer
    {
        public static string Render(byte rawValue)
        {
            if (rawValue == 255)
                return LocalizableStrings.Messages["NotAvailable"].ToString();
            if (rawValue == 0)
                return $"0% ({rawValue})";

            // Linear scale where 1 gives 0.4 and 254 gives 100; it is shown with at most one
            // decimal in invariant culture, e.g. "100% (254)".
            double percent = 0.39367588932806324 * rawValue + 0.006324110671936759;
            return $"{percent.ToString("0.#", CultureInfo.InvariantCulture)}% ({rawValue})";
        }
    }
}
