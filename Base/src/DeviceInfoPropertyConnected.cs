/*
 * A property connected to a DeviceInfoProperty in the device description
 * (<ConnectedProperties><Connected Name="..."/></ConnectedProperties>).
 */
namespace lanleLor.Base
{
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class DeviceInfoPropertyConnected
	{
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name { get; set; }
	}
}
