/*
 * Strings of the EnOcean extension. They come from Localization/LocalizableStrings.xaml, read as
 * plain XML from its embedded copy, so lookups work without loading WPF. A key that the dictionary
 * lacks is returned as it is.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace lanleLor.EnOcean.Localization
{
    public class LocalizableStrings : ILocalizableStrings
    {
        private const string DictionaryResourceName = "lanleLor.EnOcean.Localization.LocalizableStrings.xaml";

        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static readonly LocalizableStrings _instance = new LocalizableStrings();

        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        private LocalizableStrings()
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DictionaryResourceName))
            {
                if (stream == null)
                    return;

                foreach (var element in XDocument.Load(stream).Root.Elements())
                {
                    var key = (string)element.Attribute(XamlNamespace + "Key");
                    if (key != null)
                        _strings[key] = element.Value;
                }
            }
        }

        public string GetMessage(string key)
        {
            string value;
            return key != null && _strings.TryGetValue(key, out value) ? value : key;
        }
    }
}
