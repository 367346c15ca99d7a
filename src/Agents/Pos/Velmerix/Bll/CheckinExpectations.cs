/*
 * Bundles the five subrequest results gathered for a checkin (user data, cheque footer, wallet
 * payments, loyalty result and payment limits) and converts them into one CheckinResult. The
 * constructor only stores the results, and nothing is read from them until ToCheckinResults is
 * called.
 */
using Agents.Pos.ApiV2.ApiClient;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using NLog;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll
{
    public class CheckinExpectations
    {
        public SubrequestResult<UserData> UserData { get; }
        public SubrequestResult<string[]> ChequeFooter { get; }
        public SubrequestResult<WalletPayment[]> Payments { get; }
        public SubrequestResult<LoyaltyResult> LoyaltyResult { get; }
        public SubrequestResult<PaymentLimit[]> PaymentLimits { get; }

        public CheckinExpectations(SubrequestResult<UserData> userData, SubrequestResult<string[]> chequeFooter, SubrequestResult<WalletPayment[]> payments, 
            SubrequestResult<LoyaltyResult> loyaltyResult, SubrequestResult<PaymentLimit[]> paymentLimits)
        {
            UserData = userData;
            ChequeFooter = chequeFooter;
            Payments = payments;
            LoyaltyResult = loyaltyResult;
            PaymentLimits = paymentLimits;
        }

        /// <summary>
        /// Reads each stored result on every call and copies it into the matching CheckinResult
        /// property. The footer is the one field read through BatchResultHelper.GetMultilineAnswer
        /// instead of GetAnswer.
        /// </summary>
        public CheckinResult ToCheckinResults()
        {
            return new CheckinResult
            {
                ChequeFooter = BatchResultHelper.GetMultilineAnswer(ChequeFooter),
                Payments = Payments.GetAnswer(),
                PaymentLimits = PaymentLimits.GetAnswer(),
                UserData = UserData.GetAnswer(),
                LoyaltyResult = LoyaltyResult.GetAnswer()
            };
        }
    }
}
