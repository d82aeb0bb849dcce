/*
 * Loads a XAML resource dictionary of messages once, when the class is first used, and looks up
 * localized text through a string extension method.
 */
namespace lanleLor.AnalogDevice.Localization
{
    using System;
    using System.Windows;

    public static class LocalizableStrings
    {
        public static readonly ResourceDictionary Messages = new ResourceDictionary { Source = new Uri("pack://application:,,,/Extension.AnalogDevice;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute) };

        /// <summary>
        /// Returns null when the key is missing or its resource is not a string.
        /// </summary>
        public static string Localized(this string text) => Messages[text] as string;
    }
}
