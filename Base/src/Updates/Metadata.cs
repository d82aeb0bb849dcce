/*
 * What an update description says about a plug-in: the text it is shown under.
 */
using System.Xml.Serialization;

namespace lanleLor.Base.Updates
{
    public class Metadata
    {
        [XmlAttribute]
        public string Info { get; set; }
    }
}
