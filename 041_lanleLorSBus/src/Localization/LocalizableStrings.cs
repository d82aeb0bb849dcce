/*
 * Loads the module's localized text dictionary once, in the static constructor, and offers
 * Localized as a string extension that looks up a key. If loading throws, the message goes to the
 * console, Messages stays null, and Localized returns the key unchanged.
 */
using System;
using System.Windows;

namespace lanleLor.SBus.Localization
{
    public static class LocalizableStrings
    {
        public static readonly ResourceDictionary Messages;

        static LocalizableStrings()
        {
            try
            {
                Messages = new ResourceDictionary
                {
                    Source = new Uri("pack://application:,,,/SBus;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute)
                };
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public static string Localized(this string value)
        {
            return Messages == null ? value : Messages[value].ToString();
        }
    }
}
