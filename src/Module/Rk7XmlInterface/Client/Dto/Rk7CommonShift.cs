/*
 * Shift record that holds a date, a shift number and a start time, all as attributes.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7CommonShift", Namespace = "")]
    public class Rk7CommonShift
    {
        /// <summary>
        /// DateTime attributes use the xs:dateTime text form. An unset value is still written, as
        /// DateTime.MinValue.
        /// </summary>
        [XmlAttribute("ShiftDate")]
        public DateTime ShiftDate { get; set; }

        [XmlAttribute("ShiftNum")]
        public int ShiftNum { get; set; }

        [XmlAttribute("ShiftStartTime")]
        public DateTime ShiftStartTime { get; set; }
    }
}
