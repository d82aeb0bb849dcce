/*
 * Holds one resource dictionary of localized messages, loaded from the assembly's XAML on first
 * use of the class and shared by the Render helpers.
 */
using System;
using System.Windows;

namespace Extension.Uds.Localization
{
	public static class LocalizableStrings
	{
		public static readonly ResourceDictionary Messages = new ResourceDictionary
		{
			Source = new Uri(
				@"pack://application:,,,/Extension.Uds;component/Localization/LocalizableStrings.xaml",
				UriKind.RelativeOrAbsolute)
		};
	}
}
