/*
 * Loads the extension's localized strings from an assembly resource when the class is first used;
 * callers read entries by key and cast them to string.
 */
using System;
using System.Windows;

namespace lanleLor.Svs
{
    public static class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages =
            new ResourceDictionary { Source = new Uri("pack://application:,,,/Extension.Svs;component/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
