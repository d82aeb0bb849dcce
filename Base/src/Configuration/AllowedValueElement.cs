/*
 * One allowed value of a setting.
 */
using System.Configuration;

namespace lanleLor.Configuration
{
	public class AllowedValueElement : ConfigurationElement
	{
		/// <summary>
		/// IsKey makes the value the entry's identity, in step with
		/// AllowedValueCollection.GetElementKey.
		/// </summary>
		[ConfigurationProperty("value", IsRequired = true, IsKey = true)]
		public string Value
		{
			get => (string)base["value"];
			set => base["value"] = value;
		}
	}
}
