/*
 * Holds one identified parameter value from four attributes: an integer, a string, and ValBlb,
 * which is kept as raw attribute text with no conversion here.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemParamItem", Namespace = "")]
    public class Rk7ReferenceItemParamItem
    {
        [XmlAttribute("Ident")]
        public int Ident { get; set; }

        [XmlAttribute("ValInt")]
        public int ValInt { get; set; }

        [XmlAttribute("ValStr")]
        public string ValStr { get; set; }
        
        [XmlAttribute("ValBlb")]
        public string ValBlb { get; set; }
    }
}
