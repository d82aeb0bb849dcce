/*
 * The add-in's strings. They come from Localization/LocalizableStrings.xaml, the dictionary the
 * views merge through its pack URI; here it is read as plain XML from the embedded copy, so lookups
 * work without loading WPF. GetValue reads one entry of a dictionary as text.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Wzs.Localization
{
    public static class LocalizableStrings
    {
        internal static readonly LocalizedMessages Messages = new LocalizedMessages("lanleLor.Wzs.Localization.LocalizableStrings.xaml");

        public static string GetValue(this ResourceDictionary resourceDictionary, string key)
        {
            return resourceDictionary[key].ToString();
        }

        internal static string GetValue(this LocalizedMessages messages, string key)
        {
            return messages[key];
        }
    }
}
