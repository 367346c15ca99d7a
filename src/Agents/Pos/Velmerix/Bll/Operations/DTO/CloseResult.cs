/*
 * Serializable result of closing a cheque, holding the loyalty outcome and the footer text; it
 * implements IHasFooter like the other result types.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Pos.Api.v2.Contracts;
using System.Text;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    /// <summary>
    /// DTO для результата закрытия чека
    /// </summary>
    [ComVisible(false)]
    [DataContract(Name = "closeResult")]
    public class CloseResult : IHasFooter
    {
        /// <summary>
        /// Бонусная информация
        /// </summary>
        [DataMember(Name = "loyaltyResult")]
        public LoyaltyResult LoyaltyResult { get; set; } = LoyaltyResult.Empty;

        /// <summary>
        /// Футер
        /// </summary>
        [DataMember(Name = "chequeFooter")]
        public string ChequeFooter { get; set; }

        /// <summary>
        /// Writes the loyalty line, then the footer label and a line break, then the footer text
        /// with no trailing line break. The LoyaltyResult.Empty default keeps
        /// LoyaltyResult.ToString from running on null unless a caller assigns null.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("LoyaltyResult:").AppendLine(LoyaltyResult.ToString())
                .Append("ChequeFooter:").AppendLine().Append(ChequeFooter);
            return sb.ToString();
        }
    }
}
