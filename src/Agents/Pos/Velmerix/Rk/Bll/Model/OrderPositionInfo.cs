/*
 * Data record for one line of an order, linked to its order, pre-cheque and cheque by GUID strings
 * and carrying product details and money amounts. Two flags record whether the line was checked on
 * the pre-cheque and on the cheque. Price and the discount-related amounts are nullable, while
 * amount and quantity are not.
 */
using System;

namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class OrderPositionInfo
    {
        public long Id { get; set; }
        public bool IsPrechequeChecked { get; set; }
        public bool IsChequeChecked { get; set; }
        public string OrderGuid { get; set; }
        public string PrechequeGuid { get; set; }
        public string ChequeGuid { get; set; }
        public decimal? Price { get; set; }
        public decimal Amount { get; set; }
        public decimal Quantity { get; set; }
        public int Uni { get; set; }
        public string Guid { get; set; }
        public string FrGuid { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ProductCategory { get; set; }
        public decimal? AfterDiscountAmount { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? ExtraChargeAmount { get; set; }
    }
}
