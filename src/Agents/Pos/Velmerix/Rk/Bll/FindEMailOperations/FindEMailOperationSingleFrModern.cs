/*
 * Handles an e-mail lookup request by creating and saving a new customer record under a freshly
 * generated card number, then returning that card number. The record keeps the request's auth
 * code, magic code and anonymous marketing flag, and a check-in flag derived from the auth code.
 * Debug entries mark the start and end of each execution, and the end entry is written even when
 * an exception escapes.
 */
using System;
using System.Text;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations {
    public class FindEMailOperationSingleFrModern : IFindEMailOperation {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly FindEMailIncomeData param;

        /// <summary>
        /// Both dependencies are stored as given, and the request data is read only when Execute
        /// runs.
        /// </summary>
        public FindEMailOperationSingleFrModern(FindEMailIncomeData param, ICustomerInfoRepository repoCustomers) {
            this.repoCustomers = repoCustomers;
            this.param = param;
        }

        public FindEMailResp Execute() {
            logger.Debug("Execution begin");
            try {
                // The card number is generated before the record is built, so the saved record and
                // the response carry the same value.
                var cardNumber = CardNumberHelper.GetNewCardNumber(repoCustomers, 0);
                // A null auth code is stored as an empty string. The check-in flag is 1 only when
                // the code has non-whitespace text: a code of two spaces is stored as two spaces,
                // with flag 0.
                var customerInfo = new CustomerInfo {
                    CardNumber    = cardNumber,
                    Credential    = param.AuthCode ?? string.Empty,
                    RecordDate    = DateTime.Now,
                    MagicCode     = param.MagicCode,
                    NeedCheckInFlag       = string.IsNullOrWhiteSpace(param.AuthCode) ? 0 : 1,
                    AnonymousMAFlag       = param.IsAnonymousMarketingAction,
                };

                // The record is saved before the response is built. If Save throws, no response is
                // returned and only the end log entry follows.
                repoCustomers.Save(customerInfo);
                // The response carries Result 0, no exception object, and only the card number in
                // its e-mail info.
                var result = new FindEMailResp {
                    Result = 0,
                    SolvonorException = null,
                    EMailInfo = new EMailInfo {
                        CardNumber = cardNumber,
                    },
                };

                logger.Debug("FindEMail result [{0}]", XmlSerializerHelper.Current.SerializeToXml(result, Encoding.UTF8));
                return result;
            } finally {
                logger.Debug("Execution end");
            }
        }

    }
}
