/*
 * Loads the add-in's localized strings once from a XAML resource dictionary in this assembly and
 * offers a helper to read one entry as text.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Wzs.Localization
{
    public static class LocalizableStrings
    {
        public static readonly ResourceDictionary Messages = new ResourceDictionary { Source = new System.Uri("pack://application:,,,/Extension.Wzs;component/Localization/LocalizableStrings.xaml", System.UriKind.RelativeOrAbsolute) };

        public static string GetValue(this ResourceDictionary resourceDictionary, string key)
        {
            return resourceDictionary[key].ToString();
        }
    }
}
