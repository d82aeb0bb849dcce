/*
 * A configuration file section of settings: <add key="..." value="..." default="..." type="..."
 * restart="..."> entries, each with its allowed values as <add value="..."/> children.
 */
using System.Configuration;

namespace lanleLor.Configuration
{
	public class SettingsSection : ConfigurationSection
	{
		[ConfigurationProperty("", IsDefaultCollection = true)]
		public SettingElementCollection Settings => (SettingElementCollection)base[""];
	}
}
