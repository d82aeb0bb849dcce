/*
 * The strings of one embedded XAML string dictionary, by key (x:Key). A key that the dictionary
 * lacks is returned as it is.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace lanleLor.Aax.Localization
{
    internal class LocalizedMessages
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public LocalizedMessages(string resourceName)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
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
                        _strings[key] = element.Value;
                    }
                }
            }
        }

        public string this[string key]
        {
            get
            {
                string value;
                return key != null && _strings.TryGetValue(key, out value) ? value : key;
            }
        }
    }
}
