using System;
using System.Windows;

namespace Extension.Lorvivia.Localization
{
    public static class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/Extension.Lorvivia;component/Localization/LocalizableStrings.xaml",
                UriKind.RelativeOrAbsolute)
        };
    }
}
