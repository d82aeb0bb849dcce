/*
 * Loads the extension's localized strings once, on first access, from a pack URI into one shared
 * dictionary.
 */
using System;
using System.Windows;

namespace lanleLor.Calrono.Localization
{
    public static class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages = new ResourceDictionary { Source = new Uri("pack://application:,,,/Extension.Calrono;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
