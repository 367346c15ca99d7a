/*
 * Answers a single-fr find-email request whose credential is a number. A negative number is echoed
 * back and nothing is saved. Any other number triggers a new random card and a stored customer
 * that keeps the credential text. The reply and the start and end of execution are written to the
 * debug log.
 */
using System;
using System.Text;

using NLog;

using Guard = Dawn.Guard;

using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Xml;

namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations
{
    public class FindEMailOperationSingleFrClassic : IFindEMailOperation
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly string param;

        public FindEMailOperationSingleFrClassic(ICustomerInfoRepository repoCustomers, string param)
        {
            this.repoCustomers = repoCustomers;
            this.param = param;
        }

        public FindEMailResp Execute()
        {
            logger.Debug("Execution begin");
            try
            {
                FindEMailResp resp = new FindEMailResp();

                // Чтобы не плодить клиентов при отработке тестов:
                // если передан технический номер, то клиента не создаем, а возвращаем тот же самый номер
                var cardNumber = long.Parse(param);

                // For example, "-5" returns card -5 with nothing saved. "42" draws a fresh number
                // such as 913 and saves a customer whose Credential is "42".
                if (!IsTechNumber(cardNumber))
                {
                    cardNumber = CardNumberHelper.GetNewCardNumber(repoCustomers, 0);

                    var customerInfo = new CustomerInfo()
                    {
                        CardNumber = cardNumber,
                        Credential = param,
                        FullName = null,
                        Hash = null,
                        PhotoUrl = null,
                        RecordDate = DateTime.Now
                    };
                    repoCustomers.Save(customerInfo);
                }

                resp.EMailInfo.CardNumber = cardNumber;

                resp.Result = 0;

                logger.Debug("FindEMail result: [" + XmlSerializerHelper.Current.SerializeToXml(resp, Encoding.UTF8) + "]");

                return resp;
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }

        /// <summary>
        /// Zero is not a technical number; only values below zero are.
        /// </summary>
        private static bool IsTechNumber(long cardNumber)
        {
            return cardNumber < 0;
        }
    }
}
