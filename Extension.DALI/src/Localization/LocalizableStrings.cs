using System;
using lanleLor.Base.Logger;

namespace Extension.DALI.Localization
{
    public static class LocalizableStrings
    {
        /// <summary>
        /// The texts of Localization/LocalizableStrings.xaml, the dictionary WPF merges through
        /// pack://application:,,,/Extension.DALI;component/Localization/LocalizableStrings.xaml; read here as plain XML
        /// from the embedded copy, so extensions can look up their names without loading WPF.
        /// </summary>
        public static readonly LocalizedMessages Messages = new LocalizedMessages("Extension.DALI.Localization.LocalizableStrings.xaml");

        public static string GetText(string key)
        {
            try
            {
                Logger.GetLogger().LogInfo($"Extension.DALI.Localization.GetText({key}).Thread.Culture:{System.Threading.Thread.CurrentThread.CurrentCulture}");
                return Messages[key].ToString();
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogError(ex, $"Error occured: {ex.Message}");
                return key;
            }
        }
    }
}
