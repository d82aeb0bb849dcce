/*
 * Loads the plugin's localized messages once, from the assembly's XAML resource, as one shared
 * dictionary.
 */
using System;
using System.Windows;

// ReSharper disable once CheckNamespace
namespace lanleLor.Lanvaza.Localization
{
    internal static class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages = new ResourceDictionary { 
            Source = new Uri(@"pack://application:,,,/Extension.Lanvaza;component/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
