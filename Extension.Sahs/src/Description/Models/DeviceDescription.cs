/*
 * XML mapping of one <device> element. It holds id and dependencyVersion attributes, a
 * <parameters> element, and the channels, functions and dependencies lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class DeviceDescription
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("dependencyVersion")]
        public string DependencyVersion { get; set; }

        [XmlElement("parameters")]
        public Parameters Parameters { get; set; }

        /// <summary>
        /// XmlArray with XmlArrayItem means a wrapper element holding repeated items, e.g.
        /// &lt;channels&gt;&lt;channel .../&gt;&lt;channel .../&gt;&lt;/channels&gt;; the other two
        /// lists follow the same shape.
        /// </summary>
        [XmlArray("channels")]
        [XmlArrayItem("channel")]
        public List<Channel> Channels { get; set; }

        [XmlArray("functions")]
        [XmlArrayItem("function")]
        public List<Function> Functions { get; set; }

        [XmlArray("dependencies")]
        [XmlArrayItem("dependency")]
        public List<Dependency> Dependencies { get; set; }
    }
}
