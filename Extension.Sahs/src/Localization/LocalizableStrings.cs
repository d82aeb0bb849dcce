/*
 * Loads the extension's localized string dictionary once, from a XAML resource in the
 * Extension.Sahs assembly.
 */
using System;
using System.Windows;

namespace Extension.Elvotix.Localization
{
    internal static class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages = new ResourceDictionary() { Source = new Uri("pack://application:,,,/Extension.Sahs;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
