/*
 * Serializable check-in result holding the guest data, loyalty outcome, payment limits, wallet
 * payments and footer text, published under the data contract names given in the attributes. It
 * implements IHasFooter through ChequeFooter, like the other result types here.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using Module.Common.Extensions;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    /// <summary>
    /// DTO для результата создания чека
    /// </summary>
    [ComVisible(false)]
    [DataContract(Name = "checkinResult")]
    public sealed class CheckinResult : IHasFooter
    {
        /// <summary>
        /// Данные пользователя
        /// </summary>
        [DataMember(Name = "userData")]
        public UserData UserData { get; set; }

        /// <summary>
        /// Бонусная информация
        /// </summary>
        [DataMember(Name = "loyaltyResult")]
        public LoyaltyResult LoyaltyResult { get; set; }

        /// <summary>
        /// Платежные лимиты
        /// </summary>
        [DataMember(Name = "paymentLimits")]
        public PaymentLimit[] PaymentLimits { get; set; }

        /// <summary>
        /// Wallet payments, serialized under the member name "payments".
        /// </summary>
        [DataMember(Name = "payments")]
        public WalletPayment[] Payments { get; set; }

        /// <summary>
        /// Футер
        /// </summary>
        [DataMember(Name = "chequeFooter")]
        public string ChequeFooter { get; set; }

        /// <summary>
        /// Builds a multi-line text dump with each label on its own line. The two arrays are
        /// written below their labels by the AppendSequence extension, and the footer text ends
        /// with a line break.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine("UserData: " + UserData)
              .AppendLine("LoyaltyResult: " + LoyaltyResult)
              .AppendLine("PaymentLimits: ")
              .AppendSequence(PaymentLimits)
              .AppendLine("Payments: ")
              .AppendSequence(Payments)
              .AppendLine("ChequeFooter: ")
              .AppendLine(ChequeFooter);

            return sb.ToString();
        }
    }
}
