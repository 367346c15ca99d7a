/*
 * Data record for an order that keeps the order as both XML and JSON text, along with its limits
 * JSON, state, cashier, table and fiscal cheque number. Guest count, open time and cheque number
 * are nullable. ToString prints only the id, GUID, number and state.
 */
using System;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class OrderInfo
    {
        public long Id { get; set; }
        public string Guid { get; set; }
        public string Number { get; set; }
        public string CheckGuid { get; set; }
        public string OrderXml { get; set; }
        public string OrderJson { get; set; }
        public string LimitsJson { get; set; }
        public ChequeStateEnum State { get; set; }
        public string CashierName { get; set; }
        public int? GuestCount { get; set; }
        public string TableNumber { get; set; }
        public DateTime? OpenTime { get; set; }
        public int? FiscalChequeNumber { get; set; }

        public override string ToString()
        {
            return "[" +
                   $"{nameof(this.Id)}: {this.Id}, " +
                   $"Guid: {this.Guid}, Number: {this.Number}, " +
                   $"{nameof(this.State)}: {this.State}" +
                   "]";
        }
    }
}
