/*
 * Holds one shared resource dictionary, loaded from LocalizableStrings.xaml in the Application
 * assembly when the class is first used.
 */
using System;
using System.Windows;

namespace lanleLor.Application.Localization
{
    public static class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages = new ResourceDictionary { Source = new Uri("pack://application:,,,/Application;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
