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
        internal static readonly lanleLor.Base.Localization.LocalizedMessages Messages = new lanleLor.Base.Localization.LocalizedMessages(typeof(LocalizableStrings).Assembly, "lanleLor.Wzs.Localization.LocalizableStrings.xaml");

        public static string GetValue(this ResourceDictionary resourceDictionary, string key)
        {
            return resourceDictionary[key].ToString();
        }

        internal static string GetValue(this lanleLor.Base.Localization.LocalizedMessages messages, string key)
        {
            return messages[key];
        }
    }
}
