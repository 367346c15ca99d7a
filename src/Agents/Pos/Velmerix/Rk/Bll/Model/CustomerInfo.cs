/*
 * Plain record for a customer, tied to an order by a GUID string; the hash and both flags are
 * nullable, while card number and record date always hold a value.
 */
using System;

namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class CustomerInfo
    {
        public long Id { get; set; }
        public long CardNumber { get; set; }
        public string Credential { get; set; }
        public DateTime RecordDate { get; set; }
        public string FullName { get; set; }
        public int? Hash { get; set; }
        public string PhotoUrl { get; set; }
        public string OrderGuid { get; set; }
        public string MagicCode { get; set; }
        public int? NeedCheckInFlag { get; set; }
        public bool? AnonymousMAFlag { get; set; }
    }
}
