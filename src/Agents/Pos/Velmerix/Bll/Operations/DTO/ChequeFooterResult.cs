/*
 * Serializable result that carries only the cheque footer text, under the contract name
 * "chequeFooterInfo" and the member name "chequeFooter".
 */
using System.Runtime.Serialization;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    [DataContract(Name = "chequeFooterInfo")]
    public class ChequeFooterResult
    {
        /// <summary>
        /// Текст футера чека
        /// </summary>
        [DataMember(Name = "chequeFooter")]
        public string ChequeFooter { get; set; }
    }
}
