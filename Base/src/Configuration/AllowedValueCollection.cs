/*
 * The allowed values of one setting, in the order they were added.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace lanleLor.Configuration
{
	public class AllowedValueCollection : ConfigurationElementCollection
	{
		/// <summary>
		/// ToList copies the values at each read, so a caller can keep or enumerate the result
		/// while entries are added or cleared.
		/// </summary>
		public IEnumerable<string> Values => this.Cast<AllowedValueElement>().Select(e => e.Value).ToList();

		public void Add(string value)
		{
			BaseAdd(new AllowedValueElement { Value = value });
		}

		public void Clear()
		{
			BaseClear();
		}

		protected override ConfigurationElement CreateNewElement()
		{
			return new AllowedValueElement();
		}

		/// <summary>
		/// The value text is the key, so two entries with the same text are one entry;
		/// SettingsManager.AddPossibleValues checks Values before adding for this reason.
		/// </summary>
		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((AllowedValueElement)element).Value;
		}
	}
}
