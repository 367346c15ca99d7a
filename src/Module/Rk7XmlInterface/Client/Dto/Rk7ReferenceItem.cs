/*
 * Maps a classificator group from the reference data as a recursive tree: each group lists its
 * child groups under RIChildItems as TClassificatorGroup elements and carries its own ordering,
 * department, edit-right and reporting attributes. The constructor seeds the child list, so a leaf
 * group whose XML has no RIChildItems element exposes an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemClassificatorGroup), Namespace = "")]
    public class Rk7ReferenceItemClassificatorGroup : Rk7ReferenceItemHierarchyBase
    {
        public Rk7ReferenceItemClassificatorGroup()
        {
            Hierarchy = new List<Rk7ReferenceItemClassificatorGroup>();
        }

        #region Атрибуты

        /// <summary>
        /// This list refers to its own type, so each child can hold its own RIChildItems list.
        /// Walking the whole tree therefore needs recursion to any depth.
        /// </summary>
        [XmlArray(ElementName = "RIChildItems")]
        [XmlArrayItem(ElementName = "TClassificatorGroup")]
        public List<Rk7ReferenceItemClassificatorGroup> Hierarchy { get; set; }

        [XmlAttribute(AttributeName = "NumInGroup")]
        public int NumberInGroup { get; set; }

        [XmlAttribute(AttributeName = "SortOrder")]
        public int SortOrder { get; set; }

        [XmlAttribute(AttributeName = "DepartCode")]
        public string DepartmentCode { get; set; }

        [XmlAttribute(AttributeName = "EditRight")]
        public long EditRight { get; set; }

        [XmlAttribute(AttributeName = "GroupingRequired")]
        public bool IsGroupingRequired { get; set; }

        [XmlAttribute(AttributeName = "UseInReports")]
        public bool IsUseInReports { get; set; }

        #endregion
    }
}
