/*
 * Maps one right, read as a TRight element under a right group's RIChildItems. Its XML Name
 * attribute is held in RemoteName and AltName in AlternativeName.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemRight", Namespace = "")]
    public class Rk7ReferenceItemRight : Rk7ReferenceItemBase
    {
        [XmlAttribute("AltName")]
        public string AlternativeName { get; set; }

        [XmlAttribute("Comment")]
        public string Comment { get; set; }

        [XmlAttribute("Name")]
        public string RemoteName { get; set; }

        /// <summary>
        /// Свойство "Группа" в экспл 
        /// </summary>
        [XmlAttribute("RightGroup")]
        public int RightGroup { get; set; }
    }
}
