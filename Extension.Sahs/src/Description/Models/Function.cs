/*
 * XML mapping of a function inside a device description. It holds id and version attributes, the
 * wrapped inputs, outputs, dependencies and scenes lists, and an optional <parameters> element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class Function
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlArray("inputs")]
        [XmlArrayItem("input")]
        public List<Input> Inputs { get; set; }
        /// <summary>
        /// This list is bound to the &lt;outputs&gt; wrapper with &lt;output&gt; items.
        /// </summary>
        [XmlArray("outputs")]
        [XmlArrayItem("output")]
        public List<Output> Output { get; set; }

        /// <summary>
        /// Read-only alias that returns the same list as Output; XmlIgnore keeps that list from
        /// being mapped a second time.
        /// </summary>
        [XmlIgnore]
        public List<Output> Outputs => Output;

        [XmlArray("dependencies")]
        [XmlArrayItem("dependency")]
        public List<Dependency> Dependencies { get; set; }
        [XmlArray("scenes")]
        [XmlArrayItem("scene")]
        public List<Scene> Scenes { get; set; }
        [XmlElement("parameters")]
        public Parameters Parameters { get; set; }
        public Info.FunctionInfo FunctionInfo { get; set; }
    }
}
