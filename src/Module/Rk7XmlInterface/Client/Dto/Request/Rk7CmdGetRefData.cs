/*
 * Describes the GetRefData request for one reference, named by RefName. The constructor gives
 * every member a value, so a new instance writes every attribute and an empty PROPFILTERS wrapper.
 * Empty strings are written as empty attributes, such as RefItemIdent="".
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdGetRefData", Namespace = "" )]
    [Serializable]
    public class Rk7CmdGetRefData : Rk7CmdBase
    {
        public Rk7CmdGetRefData()
        {
            Command = Rk7CmdEnum.GetRefData;
            // Starts at the enum's None member; the caller sets the reference to read.
            RefName = Rk7ReferenceEnum.None;
            PropFilters = new List<Rk7PropFilter>();
            // These are empty strings rather than null because XmlSerializer omits a null
            // attribute but writes an empty one, so these three always appear on the wire.
            RefItemIdent = string.Empty;
            RefItemGuid = string.Empty;
            PropMask = string.Empty;
            IsWithMacroProp = false;
            IsWithBlobData = false;
            IsMacroPropTags = false;
            WithChildItems = Rk7WithChildItemsEnum.None;
            IsIgnoreEnums = false;
            IsIgnoreDefaults = false;
            IsOnlyActive = false;
        }

        [XmlAttribute( "RefName" )]
        public Rk7ReferenceEnum RefName { get; set; }

        [XmlAttribute( "RefItemIdent" )]
        public string RefItemIdent { get; set; }

        [XmlAttribute( "RefItemGUID" )]
        public string RefItemGuid { get; set; }

        [XmlAttribute( "PropMask" )]
        public string PropMask { get; set; }

        [XmlAttribute( "WithMacroProp" )]
        public bool IsWithMacroProp { get; set; }

        [XmlAttribute( "WithBlobData" )]
        public bool IsWithBlobData { get; set; }

        [XmlAttribute( "MacroPropTags" )]
        public bool IsMacroPropTags { get; set; }

        [XmlAttribute( "WithChildItems" )]
        public Rk7WithChildItemsEnum WithChildItems { get; set; }

        [XmlAttribute( "IgnoreEnums" )]
        public bool IsIgnoreEnums { get; set; }

        [XmlAttribute( "IgnoreDefaults" )]
        public bool IsIgnoreDefaults { get; set; }

        [XmlAttribute( "OnlyActive" )]
        public bool IsOnlyActive { get; set; }

        /// <summary>
        /// Each filter becomes a PROPFILTER element inside PROPFILTERS; with an empty list the
        /// wrapper is still written, with no children.
        /// </summary>
        [XmlArray( "PROPFILTERS" )]
        [XmlArrayItem( "PROPFILTER" )]
        public List<Rk7PropFilter> PropFilters { get; set; }
    }
}
