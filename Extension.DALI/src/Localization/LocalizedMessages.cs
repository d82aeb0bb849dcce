/*
 * The texts of one embedded LocalizableStrings.xaml, read as plain XML so that lookups work without WPF;
 * indexed like a ResourceDictionary (a key it lacks gives null).
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace Extension.DALI.Localization
{
    /// <summary>
    /// A read-only string dictionary read like a ResourceDictionary: a key it lacks gives null.
    /// </summary>
    public sealed class LocalizedMessages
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

        public object this[string key]
        {
            get
            {
                string value;
                return key != null && _strings.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
