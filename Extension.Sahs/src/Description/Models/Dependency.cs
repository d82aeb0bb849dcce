/*
 * XML mapping of a dependency entry, with its id and index attributes kept as raw strings.
 * DependencyInfo is ignored by the serializer, so it stays null after reading until code assigns
 * it.
 */
using System;
using System.Xml.Serialization;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class Dependency
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("index")]
        public string Index { get; set; }

        [XmlIgnore]
        public DependencyInfo DependencyInfo { get; set; }
    }
}
