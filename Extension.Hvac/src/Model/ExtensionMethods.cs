/*
 * Turns a heating or cooling mode into localized text and falls back to the enum name.
 */
using lanleLor.Utils;
using lanleLor.Base.Logger;
using Extension.Hvac.Localization;

namespace Extension.Hvac.Model
{
    public static class ExtensionMethods
    {
        public static string Render(this HeatingOrCoolingMode heatingOrCoolingMode)
        {
            // If the lookup throws, or returns null so that ToString throws, the catch returns the
            // enum name.
            try
            {
                return LocalizableStrings.Messages[heatingOrCoolingMode.ToString()].ToString();
            }
            catch
            {
                return heatingOrCoolingMode.ToString();
            }
        }
    }
}
