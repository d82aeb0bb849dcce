/*
 * One functionReference element of a channel, holding only its id attribute as text.
 */
using System;
using System.Xml.Serialization;

namespace Extension.Elvotix.Description.Models
{
    [Serializable]
    public class FunctionReference
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
    }
}
