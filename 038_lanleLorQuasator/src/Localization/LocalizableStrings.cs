using System;
using System.Windows;
using lanleLor.Utils;

namespace lanleLor.Quasator.Localization
{
    public static class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/Extension.Quasator;component/Localization/LocalizableStrings.xaml",UriKind.RelativeOrAbsolute),
        };
    }
}
