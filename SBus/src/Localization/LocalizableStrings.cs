/*
 * The module's localized texts, from Localization/LocalizableStrings.xaml: the dictionary the views
 * merge through its pack URI, read here once as plain XML from the embedded copy, so lookups work
 * without loading WPF. Localized is a string extension that looks up a key; a key the dictionary
 * lacks is returned unchanged.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace lanleLor.SBus.Localization
{
    public static class LocalizableStrings
    {
        private const string DictionaryResourceName = "lanleLor.SBus.Localization.LocalizableStrings.xaml";

        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static readonly IDictionary<string, string> Messages = new Dictionary<string, string>();

        static LocalizableStrings()
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DictionaryResourceName))
            {
                if (stream == null)
                {
                    return;
                }

                foreach (var element in XDocument.Load(stream).Root.Elements())
                {
                    var key = (string)element.Attribute(XamlNamespace + "Key");
                    if (key != null)
                    {
                        Messages[key] = element.Value;
                    }
                }
            }
        }

        public static string Localized(this string value)
        {
            string text;
            return value != null && Messages.TryGetValue(value, out text) ? text : value;
        }
    }
}
