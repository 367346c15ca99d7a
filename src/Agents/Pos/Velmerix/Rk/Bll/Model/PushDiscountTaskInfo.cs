/*
 * Record pairing an order GUID with a discount amount to push.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class PushDiscountTaskInfo
    {
        public long Id { get; set; }
        public string OrderGuid { get; set; }
        public decimal DiscountAmount { get; set; }
    }
}
