using System;
using System.Windows;
using lanleLor.Base.Logger;

namespace Extension.DALI.Localization
{
    public static class LocalizableStrings
    {
        public static readonly ResourceDictionary Messages = new ResourceDictionary()
            {Source = new Uri("pack://application:,,,/Extension.DALI;component/Localization/LocalizableStrings.xaml", UriKind.RelativeOrAbsolute)};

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
