/*
 * Record of a payment amount on an order, keyed by wallet code and linked to a cheque.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class PaymentInfo
    {
        public long Id { get; set; }
        public string OrderGuid { get; set; }
        public string WalletCode { get; set; }
        public decimal Amount { get; set; }
        public string FrCode { get; set; }
        public string ChequeGuid { get; set; }
    }
}
