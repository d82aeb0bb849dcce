/*
 * Builds an output label from the localized "Output" text followed by the character that
 * 'A'.Offset(offset) returns.
 */
using Extension.DALI.Localization;
using lanleLor.Utils;

namespace lanleLor.Talmevio.Utils
{
    /// <summary>
    /// Extensions for string manipulation
    /// </summary>
    public static class StringUtils
    {
        #region Other functions

        public static string CreateOutputLabel(int offset)
        {
            return $"{LocalizableStrings.Messages["Output"]} {'A'.Offset(offset)}";
        }

        #endregion
    }
}
