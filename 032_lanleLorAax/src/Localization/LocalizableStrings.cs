/*
 * Loads the assembly's localized string dictionary once, when the class is first used, and offers
 * a lookup that returns an entry's text.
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
        public static readonly ResourceDictionary Messages = new ResourceDictionary {Source = new Uri("pack://application:,,,/Extension.Aax;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute)};

        /// <summary>
        /// Works on any ResourceDictionary and returns the entry's ToString for the given key.
        /// </summary>
        public static string GetValue(this ResourceDictionary resourceDictionary, string key)
        {
            return resourceDictionary[key].ToString();
        }
    }
}
