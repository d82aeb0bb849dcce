/*
 * Text lookups for plug-ins that keep their strings in a WPF resource dictionary: the dictionary's
 * text for the key, or the given fallback.
 */
using System.Windows;
using lanleLor.Utils;

namespace lanleLor.Base.Localization
{
	public static class LocalizationUtils
	{
		public static string TranslateSafely(ResourceDictionary dictionary, string key, string fallbackValue)
		{
			return dictionary.TranslateSafely(key, fallbackValue);
		}
	}
}
