/*
 * Serializable refund result that carries only the cheque footer text, under the contract name
 * "refundResult".
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    /// <summary>
    /// DTO для результата возврата чека
    /// </summary>
    [ComVisible(false)]
    [DataContract(Name = "refundResult")]
    public sealed class RefundResult : IHasFooter
    {
        /// <summary>
        /// Футер
        /// </summary>
        [DataMember(Name = "chequeFooter")]
        public string ChequeFooter { get; set; }

        /// <summary>
        /// Puts a label before the footer text; a null footer gives just the label.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ChequeFooter: " + ChequeFooter);
        }
    }
}
