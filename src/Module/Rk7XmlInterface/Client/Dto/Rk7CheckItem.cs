/*
 * Extends Rk7RefItemBase with the uni, line_guid and state attributes. XmlSerializer builds each
 * object through the parameterless constructor, so an element without a state attribute
 * deserializes with State still at Opened.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Базовый класс для элементов создаваемых в смене, реализует атрибут State.
    /// </summary>
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7CheckItem", Namespace = "")]
    public class Rk7CheckItem : Rk7RefItemBase
    {
        public Rk7CheckItem()
        {
            // This default is set before deserialization fills in any attributes. New objects and
            // input that lacks the attribute therefore both report Opened.
            State = Rk7CheckItemStateEnum.Opened;
        }

        [XmlAttribute("uni")]
        public string Uni { get; set; }

        [XmlAttribute("line_guid")]
        public string LineGuid { get; set; }

        [XmlAttribute("state")]
        public Rk7CheckItemStateEnum State { get; set; }
    }
}
