/*
 * Holds the criteria for listing orders: optional waiter and table references, an opened-only
 * flag, and flags for which reference fields to return.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto
{
    using Module.Rk7XmlInterface.Client.Dto;

    public class OrderListFilter
    {
        public Rk7RefItemBase Waiter { get; set; }

        public Rk7RefItemBase Table { get; set; }

        public bool IsOnlyOpened { get; set; }

        public bool IsNeedIdents { get; set; }

        public bool IsNeedCodes { get;  set; }

        public bool IsNeedNames { get; set; }
    }
}
