/*
 * Exposes one ResourceDictionary of messages, loaded from the assembly's LocalizableStrings.xaml
 * when the class is first used.
 */
using System;
using System.Windows;

namespace Extension.Hvac.Localization
{
    public static class LocalizableStrings
    {
        public static readonly ResourceDictionary Messages = new ResourceDictionary
        {
            Source = new Uri(@"pack://application:,,,/Extension.Hvac;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute)
        };
    }
}
