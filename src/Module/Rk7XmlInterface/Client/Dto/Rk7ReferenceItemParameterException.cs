/*
 * Maps one exception entry, read as a TParameterException element under a parameter's
 * RIChildItems. It reuses the parameter's attribute names for the value slots so the same reading
 * code fits both types. It adds Status and ActiveHierarchy and leaves out the parameter's limits,
 * rights and type settings.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemParameterException", Namespace = "")]
    public class Rk7ReferenceItemParameterException : Rk7ReferenceItemBase
    {
        [XmlAttribute("ActiveHierarchy")]
        public bool IsActiveHierarchy { get; set; }

        [XmlAttribute("AltStringValue")]
        public string AltStringValue { get; set; }

        [XmlAttribute("AssignChildsOnServer")]
        public bool IsAssignChildsOnServer { get; set; }
        
        [XmlAttribute("BoolValue")]
        public bool IsBoolValue { get; set; }
        
        [XmlAttribute("EnumValue")]
        public int EnumValue { get; set; }

        [XmlAttribute("Parameter")]
        public string Parameter { get; set; }

        [XmlAttribute("RefValue")]
        public int RefValue { get; set; }

        [XmlAttribute("ShortValue")]
        public int ShortValue { get; set; }

        /// <summary>
        /// Status is kept as raw attribute text; no set of allowed values is enforced here.
        /// </summary>
        [XmlAttribute("Status")]
        public string Status { get; set; }

        [XmlAttribute("StringValue")]
        public string StringValue { get; set; }

        [XmlAttribute("TimeValue")]
        public int TimeValue { get; set; }
    }
}
