/*
 * The settings of one section, found by key.
 */
using System.Configuration;

namespace lanleLor.Configuration
{
	public class SettingElementCollection : ConfigurationElementCollection
	{
		/// <summary>
		/// new hides the base indexer; BaseGet returns null for an unknown key, which Find passes
		/// on as a missing setting.
		/// </summary>
		public new SettingElement this[string key] => (SettingElement)BaseGet(key);

		public void Add(SettingElement element)
		{
			BaseAdd(element);
		}

		protected override ConfigurationElement CreateNewElement()
		{
			return new SettingElement();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((SettingElement)element).Key;
		}
	}
}
