/*
 * XML-serializable default property values for one channel, keyed by its Number attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace lanleLor.Base
{
	public class ChannelDefaultValues
	{
		[XmlAttribute("Number")]
		public int ChannelNumber { get; set; }

		[XmlElement("Property")]
		public List<PropertyValue> DefaultValues { get; set; }
	}
}
