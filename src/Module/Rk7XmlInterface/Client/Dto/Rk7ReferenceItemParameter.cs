/*
 * Maps a parameter definition for XmlSerializer. Its settings and value live in attributes, and
 * its exceptions arrive as TParameterException elements inside an RIChildItems wrapper, each read
 * into a Rk7ReferenceItemParameterException. The value is spread over typed slots (BoolValue,
 * EnumValue, RefValue, ShortValue, StringValue, TimeValue and AltStringValue), and the same
 * attribute names reappear on the exception type. Which slot carries the meaningful value is not
 * decided in this class; callers must choose.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemParameter", Namespace = "")]
    public class Rk7ReferenceItemParameter : Rk7ReferenceItemBase
    {
        /// <summary>
        /// XmlArray wraps the list as &lt;RIChildItems&gt;&lt;TParameterException
        /// .../&gt;&lt;/RIChildItems&gt;. An element with a different name inside the wrapper is
        /// skipped by the serializer rather than read.
        /// </summary>
        [XmlArray("RIChildItems"), XmlArrayItem("TParameterException")]
        public List<Rk7ReferenceItemParameterException> RiChildItems { get; set; }

        [XmlAttribute("AccessLevel")]
        public long AccessLevel { get; set; }
        
        [XmlAttribute("AltComment")]
        public string AltComment { get; set; }
        
        [XmlAttribute("AltName")]
        public string AltName { get; set; }
        
        [XmlAttribute("AltStringValue")]
        public string AltStringValue { get; set; }
        
        [XmlAttribute("AssignChildsOnServer")]
        public bool IsAssignChildsOnServer { get; set; }
        
        [XmlAttribute("BoolValue")]
        public bool IsBoolValue { get; set; }
        
        [XmlAttribute("Comment")]
        public string Comment { get; set; }
        
        [XmlAttribute("EditRight")]
        public long EditRight { get; set; }

        [XmlAttribute("EnumType")]
        public string EnumType { get; set; }
        
        [XmlAttribute("EnumValue")]
        public int EnumValue { get; set; }
        
        [XmlAttribute("ExceptionAllowed")]
        public bool IsExceptionAllowed { get; set; }
        
        [XmlAttribute("Flags")]
        public string Flags { get; set; }
        
        [XmlAttribute("HideNoRight")]
        public bool IsHideNoRight { get; set; }

        /// <summary>
        /// MinValue and MaxValue are stored exactly as read. Nothing here checks that MinValue is
        /// at most MaxValue, or that any value slot falls between them.
        /// </summary>
        [XmlAttribute("MaxValue")]
        public int MaxValue { get; set; }

        [XmlAttribute("MinValue")]
        public int MinValue { get; set; }
        
        /// <summary>
        /// The XML Name attribute lands in RemoteName, so code looking for this parameter's name
        /// must read that property.
        /// </summary>
        [XmlAttribute("Name")]
        public string RemoteName { get; set; }
        
        [XmlAttribute("Parameter")]
        public string Parameter { get; set; }
        
        [XmlAttribute("Parent")]
        public int Parent { get; set; }
        
        [XmlAttribute("ParType")]
        public string ParType { get; set; }
        
        [XmlAttribute("RefType")]
        public int RefType { get; set; }
        
        [XmlAttribute("RefValue")]
        public int RefValue { get; set; }
        
        [XmlAttribute("ShortValue")]
        public int ShortValue { get; set; }
        
        [XmlAttribute("StringValue")]
        public string StringValue { get; set; }
        
        [XmlAttribute("TimeValue")]
        public int TimeValue { get; set; }

        [XmlAttribute("WithOrder")]
        public bool IsWithOrder { get; set; }

        [XmlAttribute("WithRestaurant")]
        public bool IsWithRestaurant { get; set; }

        [XmlAttribute("WithTable")]
        public bool IsWithTable { get; set; }

        public Rk7ReferenceItemParameter()
        {
            // Starting with an empty list means a parameter with no exceptions reads as Count 0.
            // Writing it back produces an empty <RIChildItems/> wrapper.
            RiChildItems = new List<Rk7ReferenceItemParameterException>();
        }
    }
}
