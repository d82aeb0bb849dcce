/*
 * Loads this extension's string dictionary once from its pack resource and offers GetValue, which
 * returns an entry's text. A missing key gives null from the indexer, so ToString then throws
 * NullReferenceException.
 */
using System;

namespace lanleLor.Aes.Localization
{
    public static class LocalizableStrings
    {
        public static string GetValue(this System.Windows.ResourceDictionary resourceDictionary, string key)
        {
            return resourceDictionary[key].ToString();
        }

        public static readonly System.Windows.ResourceDictionary Messages = new System.Windows.ResourceDictionary { Source = new Uri(@"pack://application:,,,/Extension.Aes;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
