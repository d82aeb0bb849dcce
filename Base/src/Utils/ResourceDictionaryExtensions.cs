/*
 * Looks a text up in a WPF resource dictionary, with the caller's fallback where the key is
 * missing, empty or the dictionary cannot be read.
 */
using System.Windows;

namespace lanleLor.Utils
{
    public static class ResourceDictionaryExtensions
    {
        public static string TranslateSafely(this ResourceDictionary dictionary, string key, string fallbackValue)
        {
            try
            {
                var value = key != null && dictionary != null && dictionary.Contains(key) ? dictionary[key] as string : null;
                return string.IsNullOrEmpty(value) ? fallbackValue : value;
            }
            catch
            {
                return fallbackValue;
            }
        }
    }
}
