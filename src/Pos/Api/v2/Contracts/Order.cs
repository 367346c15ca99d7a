/*
 * Captures an order as exchanged over the API: its id, the totals before and after discount, the
 * prepayment, the section and table, the order and fiscal cheque numbers, the guest count, staff
 * names, the opening time and the line items. Both DataContract and Json.NET attributes map it.
 * ToString writes one header line, then "Items:" and the items.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "order")]
    public sealed class Order
    {
        [DataMember(Name = "id")]
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [DataMember(Name = "sumAfterDiscount")]
        [JsonProperty("sumAfterDiscount")]
        public decimal SumAfterDiscount { get; set; }

        [DataMember(Name = "sum")]
        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        [DataMember(Name = "items")]
        [JsonProperty("items")]
        public OrderItem[] Items { get; set; }

        /// <summary>
        /// Each serializer uses its own spelling here, "restarauntSectionName" versus
        /// "restaurantSectionName", so this field does not carry over between the two formats.
        /// </summary>
        [DataMember(Name = "restarauntSectionName")]
        [JsonProperty("restaurantSectionName")]
        public string RestarauntSectionName { get; set; }

        [DataMember(Name = "tableNumber")]
        [JsonProperty("tableNumber")]
        public string TableNumber { get; set; }

        [DataMember(Name = "number")]
        [JsonProperty("number")]
        public string Number { get; set; }

        /// <summary>
        /// Nullable, so a missing cheque number stays null and prints as nothing in ToString, e.g.
        /// "FiscalChequeNumber: GuestsCount:2".
        /// </summary>
        [DataMember(Name = "fiscalChequeNumber")]
        [JsonProperty("fiscalChequeNumber")]
        public int? FiscalChequeNumber { get; set; }

        /// <summary>
        /// The wire name is singular, "guestCount", while the property is GuestsCount.
        /// </summary>
        [DataMember(Name = "guestCount")]
        [JsonProperty("guestCount")]
        public int GuestsCount { get; set; }

        [DataMember(Name = "waiterName")]
        [JsonProperty("waiterName")]
        public string WaiterName { get; set; }

        [DataMember(Name = "cashierName")]
        [JsonProperty("cashierName")]
        public string CashierName { get; set; }

        [DataMember(Name = "openTime")]
        [JsonProperty("openTime")]
        public DateTimeOffset OpenTime { get; set; }

        [DataMember(Name = "prepaySum")]
        [JsonProperty("prepaySum")]
        public decimal PrepaySum { get; set; }

        public override string ToString()
        {
            // Text fields are bracketed so empty values show as "[]". OpenTime ends the header
            // line, and "Items:" gets its own line before the items are appended.
            var sb = new StringBuilder()
                .Append("Id:" + Id)
                .Append(" Sum:" + Sum)
                .Append(" SumAfterDiscount:" + SumAfterDiscount)
                .Append(" PrepaySum:" + PrepaySum)
                .Append(" RestarauntSectionName:[" + RestarauntSectionName + "]")
                .Append(" TableNumber:[" + TableNumber + "]")
                .Append(" Number:[" + Number + "]")
                .Append(" FiscalChequeNumber:" + FiscalChequeNumber)
                .Append(" GuestsCount:" + GuestsCount)
                .Append(" WaiterName:[" + WaiterName + "]")
                .Append(" CashierName:[" + CashierName + "]")
                .AppendLine(" OpenTime:" + OpenTime)
                .AppendLine("Items:");
            sb.AppendSequence(Items);
            return sb.ToString();
        }
    }
}
