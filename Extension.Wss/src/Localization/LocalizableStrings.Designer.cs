#pragma warning disable 1591

namespace lanleLor.Wss.Localization {
    
    
    internal class LocalizableStrings {
        internal static readonly System.Windows.ResourceDictionary Messages = new System.Windows.ResourceDictionary
        {
            Source = new System.Uri("pack://application:,,,/Extension.Wss;component/Localization/LocalizableStrings.xaml", System.UriKind.RelativeOrAbsolute)
        };
    }
}
