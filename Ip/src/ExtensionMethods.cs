/*
 * Helpers of the IP devices tab: Localized looks a key up in the tab's own texts
 * (Localization/LocalizableStrings.xaml, read once as plain XML from its embedded copy, so lookups
 * work without WPF; a key the dictionary lacks is returned unchanged); Toggle switches the display
 * mode; ParseDeviceType finds the device type a tab header item names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using lanleLor.Base;
using lanleLor.Ip.Devices;
using lanleLor.Ip.ViewModels;
using lanleLor.Utils;

namespace lanleLor.Ip
{
    public static class ExtensionMethods
    {
        private const string DictionaryResourceName = "lanleLor.Ip.Localization.LocalizableStrings.xaml";

        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly IDictionary<string, string> Messages = LoadMessages();

        private static IDictionary<string, string> LoadMessages()
        {
            var messages = new Dictionary<string, string>();
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DictionaryResourceName))
            {
                if (stream == null)
                {
                    return messages;
                }
                foreach (var element in XDocument.Load(stream).Root.Elements())
                {
                    var key = (string)element.Attribute(XamlNamespace + "Key");
                    if (key != null)
                    {
                        messages[key] = element.Value;
                    }
                }
            }
            return messages;
        }

        public static string Localized(this string key)
        {
            return key != null && Messages.TryGetValue(key, out var text) ? text : key;
        }

        public static IpDiscoveryDisplayMode Toggle(this IpDiscoveryDisplayMode displayMode)
        {
            return displayMode == IpDiscoveryDisplayMode.DevicesList
                ? IpDiscoveryDisplayMode.UnicastGroups
                : IpDiscoveryDisplayMode.DevicesList;
        }

        /// <summary>
        /// The header items are the display names of the device types (see DeviceType); the
        /// branding does not change them.
        /// </summary>
        public static DeviceType? ParseDeviceType(this string deviceTypeRendered, Base.Interfaces.BrandingMode branding)
        {
            foreach (DeviceType deviceType in Enum.GetValues(typeof(DeviceType)))
            {
                if (deviceType.ExtractAttributeFromEnumValue<DescriptionAttribute>()?.Description == deviceTypeRendered)
                {
                    return deviceType;
                }
            }
            return null;
        }
    }
}
