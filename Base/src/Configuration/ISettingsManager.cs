/*
 * The program's settings: named values kept in the application's configuration file, each with a
 * default, a type name for the settings page and an optional list of allowed values. Keys marked
 * protected live in the section that EncryptConfigSection encrypts.
 */
using System.Collections.Generic;

namespace lanleLor.Configuration
{
	public interface ISettingsManager
	{
		string this[string key] { get; set; }

		string this[string key, bool isProtected] { get; set; }

		T GetValue<T>(string key);

		T GetValue<T>(string key, T defaultValue);

		T GetValue<T>(string key, bool isProtected);

		void SetValue<T>(string key, T value, bool isProtected = false);

		string GetDefaultValue(string key);

		string GetSettingType(string key);

		bool NeedsRestart(string key);

		IEnumerable<string> GetKeys();

		IEnumerable<string> GetPossibleValues(string key, bool isProtected = false);

		void AddPossibleValues(string key, string value, bool isProtected = false);

		void RemoveAllowedValues(string key, bool isProtected = false);

		void AddSetting(string key, string value, string defaultValue, string type);

		void EncryptConfigSection();
	}
}
