/*
 * One setting: its current value, its default, the type name the settings page edits it as (empty
 * for settings the page doesn't list), whether a change needs a restart, and its allowed values.
 */
using System.Configuration;

namespace lanleLor.Configuration
{
	public class SettingElement : ConfigurationElement
	{
		[ConfigurationProperty("key", IsRequired = true, IsKey = true)]
		public string Key
		{
			get => (string)base["key"];
			set => base["key"] = value;
		}

		[ConfigurationProperty("value", DefaultValue = "")]
		public string Value
		{
			get => (string)base["value"];
			set => base["value"] = value;
		}

		[ConfigurationProperty("default", DefaultValue = "")]
		public string Default
		{
			get => (string)base["default"];
			set => base["default"] = value;
		}

		[ConfigurationProperty("type", DefaultValue = "")]
		public string Type
		{
			get => (string)base["type"];
			set => base["type"] = value;
		}

		[ConfigurationProperty("restart", DefaultValue = false)]
		public bool Restart
		{
			get => (bool)base["restart"];
			set => base["restart"] = value;
		}

		[ConfigurationProperty("", IsDefaultCollection = true)]
		public AllowedValueCollection AllowedValues => (AllowedValueCollection)base[""];
	}
}
