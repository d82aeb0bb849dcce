/*
 * The strings of one embedded XAML string dictionary of an assembly, by key (x:Key), read as plain
 * XML so that lookups work without WPF. A key that the dictionary lacks is returned as it is.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace lanleLor.Base.Localization
{
    public class LocalizedMessages
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public LocalizedMessages(Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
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
