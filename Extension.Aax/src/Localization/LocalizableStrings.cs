/*
 * Loads the assembly's localized strings once, when the class is first used, and offers a lookup
 * that returns an entry's text. The strings come from Localization/LocalizableStrings.xaml, the
 * dictionary the views merge through its pack URI; here it is read as plain XML from the embedded
 * copy, so lookups work without loading WPF.
 */
using System;
using System.Windows;

namespace lanleLor.Aax.Localization
{
    /// <summary>
    /// Methods for obtaining localizable string. All strings should be obtained by this class.
    /// </summary>
    public static class LocalizableStrings
    {
        internal static readonly lanleLor.Base.Localization.LocalizedMessages Messages = new lanleLor.Base.Localization.LocalizedMessages(typeof(LocalizableStrings).Assembly, "lanleLor.Aax.Localization.LocalizableStrings.xaml");

        /// <summary>
        /// Works on any ResourceDictionary and returns the entry's ToString for the given key.
        /// </summary>
        public static string GetValue(this ResourceDictionary resourceDictionary, string key)
        {
            return resourceDictionary[key].ToString();
        }
    }
}
