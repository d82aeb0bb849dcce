/*
 * Turns a Failure into display text by looking up its enum name as a key in the localized
 * messages.
 */
using lanleLor.Aax.Localization;

namespace lanleLor.Aax.Model
{
    public static class FailureExtensionsMethods
    {
        public static string Render(this Failure failure)
        {
            return LocalizableStrings.Messages[failure.ToString()].ToString();
        }
    }
}
