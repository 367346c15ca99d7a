/*
 * Ties one order position, found by order guid and Uni, to the fiscal code it is bound to.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto
{
    public class OrderPositionFiscalBindingResult
    {
        public string OrderGuid { get; set; }

        public int Uni { get; set; }

        public string Guid { get; set; }

        public string FrCode { get; set; }

        public string Type { get; set; }
    }
}
