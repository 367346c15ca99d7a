/*
 * Describes the SetRefData request for one reference type. It is generic over the item class, so
 * one command type serves any class derived from Rk7ReferenceItemBase. Items to write and items to
 * delete go in two wrapped lists, each entry an Item element.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdSetRefData", Namespace = "" )]
    [Serializable]
    public class Rk7CmdSetRefData<TReferenceItem> : Rk7CmdBase where TReferenceItem : Rk7ReferenceItemBase
    {
        public Rk7CmdSetRefData()
        {
            Command = Rk7CmdEnum.SetRefData;
            Items = new List<TReferenceItem>();
            ItemsToDelete = new List<TReferenceItem>();
        }

        [XmlArray( "Items" )]
        [XmlArrayItem( "Item" )]
        public List<TReferenceItem> Items { get; set; }

        [XmlArray( "ItemsToDelete" )]
        [XmlArrayItem( "Item" )]
        public List<TReferenceItem> ItemsToDelete { get; set; }

        /// <summary>
        /// Not set by the constructor, so it keeps the enum's default value until the caller
        /// assigns it.
        /// </summary>
        [XmlAttribute( "RefName" )]
        public Rk7ReferenceEnum RefName { get; set; }
    }
}
