/*
 * Settings kept in the application's configuration file (Application.exe.config): the ordinary
 * section "lanleLorSettings" and the protected section "lanleLorProtectedSettings", which
 * EncryptConfigSection encrypts in place. Every change is written back to the file at once. A key
 * that is missing reads as the type's default (or the given default); setting it adds it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;

namespace lanleLor.Configuration
{
	/// <summary>
	/// Every public member takes _lock, so the one shared Configuration object is read, changed and
	/// saved by one thread at a time.
	/// </summary>
	public class SettingsManager : ISettingsManager
	{
		#region Constants

		private const string SettingsSectionName = "lanleLorSettings";
		private const string ProtectedSettingsSectionName = "lanleLorProtectedSettings";
		/// <summary>
		/// The .NET provider that encrypts with the Windows Data Protection API.
		/// </summary>
		private const string ProtectionProvider = "DataProtectionConfigurationProvider";

		#endregion

		#region Fields

		private readonly object _lock = new object();
		private readonly System.Configuration.Configuration _configuration;

		#endregion

		#region c-tor

		/// <summary>
		/// Opens the configuration file of the running program.
		/// </summary>
		public SettingsManager()
		{
			_configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
		}

		/// <summary>
		/// Opens the given configuration file.
		/// </summary>
		public SettingsManager(string configurationFile)
		{
			var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configurationFile };
			_configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
		}

		#endregion

		#region ISettingsManager

		public string this[string key]
		{
			get => this[key, false];
			set => this[key, false] = value;
		}

		public string this[string key, bool isProtected]
		{
			get
			{
				lock (_lock)
				{
					// Unlike GetValue, a missing key gives null here, not a default.
					return Find(key, isProtected)?.Value;
				}
			}
			set => SetValue(key, value, isProtected);
		}

		public T GetValue<T>(string key)
		{
			return GetValue<T>(key, false);
		}

		public T GetValue<T>(string key, T defaultValue)
		{
			lock (_lock)
			{
				var element = Find(key, false);
				// For example GetValue<int>("x", 5) returns 5 when x is missing, but 0 when x
				// exists with an empty value, since ConvertTo maps empty text to default(T).
				return element == null ? defaultValue : ConvertTo<T>(element.Value);
			}
		}

		public T GetValue<T>(string key, bool isProtected)
		{
			lock (_lock)
			{
				var element = Find(key, isProtected);
				return element == null ? default(T) : ConvertTo<T>(element.Value);
			}
		}

		public void SetValue<T>(string key, T value, bool isProtected = false)
		{
			lock (_lock)
			{
				// Invariant culture keeps the text readable by ConvertTo: 1.5 is stored as "1.5"
				// whatever the user's culture; a null value becomes an empty string.
				var text = Convert.ToString(value, CultureInfo.InvariantCulture);
				var element = Find(key, isProtected);
				if (element == null)
				{
					// A new key takes the same text as value and default and has no type, so the
					// settings page does not list it.
					GetSection(isProtected).Settings.Add(new SettingElement { Key = key, Value = text, Default = text });
				}
				else
				{
					element.Value = text;
				}
				// Every change is written to the file at once, inside the lock.
				Save();
			}
		}

		public string GetDefaultValue(string key)
		{
			lock (_lock)
			{
				return Find(key, false)?.Default;
			}
		}

		public string GetSettingType(string key)
		{
			lock (_lock)
			{
				return Find(key, false)?.Type;
			}
		}

		public bool NeedsRestart(string key)
		{
			lock (_lock)
			{
				return Find(key, false)?.Restart ?? false;
			}
		}

		public IEnumerable<string> GetKeys()
		{
			lock (_lock)
			{
				// Ordinary keys come first, then protected ones; the list is built inside the lock
				// so the caller enumerates a copy.
				return GetSection(false).Settings.Cast<SettingElement>()
										 .Concat(GetSection(true).Settings.Cast<SettingElement>())
										 .Select(e => e.Key)
										 .ToList();
			}
		}

		public IEnumerable<string> GetPossibleValues(string key, bool isProtected = false)
		{
			lock (_lock)
			{
				return Find(key, isProtected)?.AllowedValues.Values ?? Enumerable.Empty<string>();
			}
		}

		public void AddPossibleValues(string key, string value, bool isProtected = false)
		{
			lock (_lock)
			{
				var element = Find(key, isProtected);
				if (element == null)
				{
					// A missing key is created with an empty value just to hold its allowed
					// values.
					element = new SettingElement { Key = key };
					GetSection(isProtected).Settings.Add(element);
				}
				// A value already present is not added again and the file is not saved.
				if (element.AllowedValues.Values.Contains(value))
					return;
				element.AllowedValues.Add(value);
				Save();
			}
		}

		public void RemoveAllowedValues(string key, bool isProtected = false)
		{
			lock (_lock)
			{
				var element = Find(key, isProtected);
				if (element == null)
					return;
				element.AllowedValues.Clear();
				Save();
			}
		}

		public void AddSetting(string key, string value, string defaultValue, string type)
		{
			lock (_lock)
			{
				// An existing key keeps its value, default and type; only the ordinary section is
				// checked and filled.
				if (Find(key, false) != null)
					return;
				GetSection(false).Settings.Add(new SettingElement { Key = key, Value = value, Default = defaultValue, Type = type });
				Save();
			}
		}

		/// <summary>
		/// Encrypts the protected section in the file, once; the program reads it decrypted.
		/// </summary>
		public void EncryptConfigSection()
		{
			lock (_lock)
			{
				var section = GetSection(true);
				// Once the section is encrypted, later calls return here and do nothing.
				if (section.SectionInformation.IsProtected)
					return;
				try
				{
					section.SectionInformation.ProtectSection(ProtectionProvider);
					// ForceSave makes Save write the section even when its settings are unchanged,
					// so the encrypted form reaches the file.
					section.SectionInformation.ForceSave = true;
					Save();
				}
				catch (Exception exception)
				{
					// On failure the error is logged and the section stays unencrypted.
					Base.Logger.Logger.GetLogger().LogError(exception, "Failed to encrypt the {0} section", ProtectedSettingsSectionName);
				}
			}
		}

		#endregion

		#region Private methods

		private SettingsSection GetSection(bool isProtected)
		{
			var name = isProtected ? ProtectedSettingsSectionName : SettingsSectionName;
			// GetSection returns null when the file has no such section; adding one makes it part
			// of the configuration, and the next Save writes it.
			var section = (SettingsSection)_configuration.GetSection(name);
			if (section == null)
			{
				section = new SettingsSection();
				_configuration.Sections.Add(name, section);
			}
			return section;
		}

		private SettingElement Find(string key, bool isProtected)
		{
			return GetSection(isProtected).Settings[key];
		}

		private void Save()
		{
			// Modified mode writes only the sections and values that changed.
			_configuration.Save(ConfigurationSaveMode.Modified);
		}

		/// <summary>
		/// Stored texts are invariant-culture: "True", "1.5", an enum member's name.
		/// </summary>
		private static T ConvertTo<T>(string text)
		{
			// Nullable types are unwrapped, so int? is converted as int, while empty text still
			// yields null through default(T).
			var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (type == typeof(string))
				return (T)(object)text;
			if (string.IsNullOrEmpty(text))
				return default(T);
			if (type.IsEnum)
				return (T)Enum.Parse(type, text);
			// For example, "1.5" as double gives 1.5 with a dot as decimal separator; text that
			// does not fit the type throws.
			return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
