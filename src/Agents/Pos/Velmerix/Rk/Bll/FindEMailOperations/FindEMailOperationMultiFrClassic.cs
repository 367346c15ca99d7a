/*
 * Answers a multi-fr find-email request by looking up an existing customer by the EMail credential
 * and returning its card number and full name. It never creates customers. The start and end of
 * each execution and the serialized reply are written to the debug log.
 */
using System;
using System.Text;

using NLog;

using Guard = Dawn.Guard;

using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Bll.Xml;

namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations
{
    public class FindEMailOperationMultiFrClassic : IFindEMailOperation
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly FindEMailParam param;

        public FindEMailOperationMultiFrClassic(ICustomerInfoRepository repoCustomers, FindEMailParam param)
        {
            this.repoCustomers = repoCustomers;
            this.param = param;
        }

        public FindEMailResp Execute()
        {
            logger.Debug("Execution begin");
            try
            {
                var customer = repoCustomers.GetByCredential(param.EMail);
                // A missing customer ends the request with an exception rather than a reply
                // carrying an error code. The finally block still logs the end.
                if(customer is null)
                {
                    throw new NullReferenceException($"Client with credential [{param.EMail}] not found in local db");
                }

                var resp = new FindEMailResp()
                {
                    EMailInfo = new EMailInfo()
                    {
                        CardNumber = customer.CardNumber,
                        AccountNumber = 0,
                        CardHolder = customer.FullName,
                    },
                    Result = 0,
                    SolvonorException = null
                };

                logger.Debug("FindEMail result: [" + XmlSerializerHelper.Current.SerializeToXml(resp, Encoding.UTF8) + "]");

                return resp;
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }
    }
}
