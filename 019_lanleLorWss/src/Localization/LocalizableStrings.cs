using System;
using System.Windows;

namespace lanleLor.Wss.Localization
{
    internal class LocalizableStrings
    {
        internal static readonly ResourceDictionary Messages = new ResourceDictionary { Source = new Uri("pack://application:,,,/Extension.Wss;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
