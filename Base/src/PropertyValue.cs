/*
 * One named default value of a simulated device, as written in the simulation XML
 * (<Property Name="..." Value="..."/>).
 */
using System.Xml.Serialization;

namespace lanleLor.Base
{
	public class PropertyValue
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string Value { get; set; }
	}
}
