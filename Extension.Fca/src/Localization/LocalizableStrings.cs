/*
 * The extension's own strings: the dictionary loaded once from its pack resource, indexed by key.
 */
namespace lanleLor.Fca.Localization
{
    using System;
    using System.Windows;

    public static class LocalizableStrings
    {
        public static readonly ResourceDictionary Messages = new ResourceDictionary { Source = new Uri("pack://application:,,,/Extension.Fca;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };
    }
}
