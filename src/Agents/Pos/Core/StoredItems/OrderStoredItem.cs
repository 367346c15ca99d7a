/*
 * Stored form of an order. ProductLimits, PaymentOperation, CheckinType and CashState are kept as
 * JSON text in internal properties, and their public properties serialize with Json.NET on every
 * set and deserialize on every get. Each get therefore returns a new object, so changing it
 * doesn't change the stored text unless the object is assigned back.
 */
using System;
using Agents.Pos.Core.Commands.DataContracts;
using Agents.Pos.Core.ValueObjects;
using Newtonsoft.Json;


namespace Agents.Pos.Core.StoredItems
{
    public class OrderStoredItem
    {
        public GuestStoredItem Guest { get; set; }
        public string GuestId { get; set; }
        public string Id { get; set; }
        public DateTime? FinishTime { get; set; }
        public DateTime? CloseTime { get; set; }
        public DateTime? PrechequeTime { get; set; }
        public bool HasUpdates { get; set; }
        public string OrganiationExternalId { get; set; }

        public string Promocode { get; set; }

        /// <summary>
        /// Null only until the first assignment: setting ProductLimits to null stores the JSON text
        /// null, which the getter turns back into null.
        /// </summary>
        internal string ProductLimitsJson { get; set; }
        public ProductLimit[] ProductLimits
        {
            get
            {
                return ProductLimitsJson != null ? JsonConvert.DeserializeObject<ProductLimit[]>(ProductLimitsJson) : null;
            }
            set
            {
                ProductLimitsJson = JsonConvert.SerializeObject(value);
            }
        }

        internal string PaymentOperationJson { get; set; }
        public PaymentOperation PaymentOperation
        {
            get
            {
                return PaymentOperationJson != null ? JsonConvert.DeserializeObject<PaymentOperation>(PaymentOperationJson) : null;
            }
            set
            {
                PaymentOperationJson = JsonConvert.SerializeObject(value);
            }
        }

        internal string CheckinTypeJson { get; set; }
        public GuestSearchMethod? CheckinType
        {
            get
            {
                return CheckinTypeJson != null ? JsonConvert.DeserializeObject<GuestSearchMethod?>(CheckinTypeJson) : null;
            }
            set
            {
                CheckinTypeJson = JsonConvert.SerializeObject(value);
            }
        }

        internal string CashStateJson { get; set; }
        /// <summary>
        /// Deserialized on every access, so a caller comparing states, for example with
        /// OrderCashState.IsSimilarTo, works on a fresh copy and cannot alter the stored state
        /// through it.
        /// </summary>
        public OrderCashState CashState
        {
            get
            {
                return CashStateJson != null ? JsonConvert.DeserializeObject<OrderCashState>(CashStateJson) : null;
            }
            set
            {
                CashStateJson = JsonConvert.SerializeObject(value);
            }
        }

        public bool IsLocalOnly { get; set; }

        public decimal BonusPaymentSumm { get; set; }
        public decimal? SumForBonuses { get; set; }
    }
}
