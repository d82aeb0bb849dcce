/*
 * Strings of the Base assembly. They come from Localization/LocalizableStrings.xaml, the same
 * dictionary WPF merges through /Base;component/Localization/LocalizableStrings.xaml; here it is
 * read as plain XML from the embedded copy, so lookups work without loading WPF. A key that the
 * dictionary lacks is returned as it is.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace lanleLor.Base.Localization
{
	public class LocalizableStrings
	{
		#region Fields

		/// <summary>
		/// The manifest resource name is the default namespace plus the folder path joined by dots.
		/// Moving or renaming the file changes it, and the constructor then finds nothing.
		/// </summary>
		private const string DictionaryResourceName = "lanleLor.Base.Localization.LocalizableStrings.xaml";

		/// <summary>
		/// The XAML x: namespace. Only a Key attribute in this namespace, that is x:Key, is read as
		/// an entry's key.
		/// </summary>
		private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

		/// <summary>
		/// Maps each key to its text. It is filled only in the constructor and only read after
		/// that.
		/// </summary>
		private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

		#endregion

		/// <summary>
		/// Created by the static initializer when the type is first used. The private constructor
		/// makes this the only instance.
		/// </summary>
		public static LocalizableStrings Instance { get; } = new LocalizableStrings();

		private LocalizableStrings()
		{
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DictionaryResourceName))
			{
				// A missing resource leaves the dictionary empty, so every lookup then returns its
				// key.
				if (stream == null)
				{
					return;
				}

				// Each direct child of the root becomes one entry. Its text content is the value,
				// and nested or attribute-free children without x:Key are skipped.
				foreach (var element in XDocument.Load(stream).Root.Elements())
				{
					var key = (string)element.Attribute(XamlNamespace + "Key");
					if (key != null)
					{
						// Assigning through the indexer instead of Add means a repeated key keeps
						// the last text instead of throwing.
						_strings[key] = element.Value;
					}
				}
			}
		}

		public string this[string key] => GetString(key);

		public string GetString(string key)
		{
			string value;
			// A null key returns null, because TryGetValue would throw on it. An unknown key such
			// as "Foo" returns "Foo".
			return key != null && _strings.TryGetValue(key, out value) ? value : key;
		}

		#region Keys read by name

		/// <summary>
		/// nameof ties each property to the dictionary key of the same name, so renaming a property
		/// changes the key it looks up.
		/// </summary>
		public string DeviceBlockedInEtsOrInaccessible => GetString(nameof(DeviceBlockedInEtsOrInaccessible));

		public string Disconnecting => GetString(nameof(Disconnecting));

		public string DisconnectingDueToError => GetString(nameof(DisconnectingDueToError));

		public string ExitMessage => GetString(nameof(ExitMessage));

		public string InitializingExtension => GetString(nameof(InitializingExtension));

		public string lanleLorIsUpToDate => GetString(nameof(lanleLorIsUpToDate));

		public string lanleLorNeedsUpdate => GetString(nameof(lanleLorNeedsUpdate));

		public string RestoreDefaultSettings => GetString(nameof(RestoreDefaultSettings));

		public string SettingsApplyAndRestartMessage => GetString(nameof(SettingsApplyAndRestartMessage));

		public string SettingsApplyMessage => GetString(nameof(SettingsApplyMessage));

		public string SettingsBackMessage => GetString(nameof(SettingsBackMessage));

		public string TelegramsPerSecondMessage => GetString(nameof(TelegramsPerSecondMessage));

		#endregion
	}
}
