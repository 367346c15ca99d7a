/*
 * Handles a credential that is a braced GUID. It registers a new customer for that GUID under a
 * freshly drawn card number and returns the number. The factory calls IsExternalPayments to choose
 * this path and passes in the already parsed GUID, which Execute stores back as text.
 */
using System;
using Guard = Dawn.Guard;

using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Bll.Model;

namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations
{
    public class FindEMailOperationExternalPayments : IFindEMailOperation
    {
        /// <summary>
        /// Формат guid карты внешней валюты.
        /// </summary>
        private const string CredentialFormat = "B";

        private readonly ICustomerInfoRepository repoCustomers;
        private readonly Guid param;

        /// <summary>
        /// Accepts only the "B" layout, which is 32 hex digits with hyphens inside braces. Any
        /// other GUID layout, or non-GUID text, returns false.
        /// </summary>
        public static bool IsExternalPayments(string credential)
        {
            Guid outGuid;
            return Guid.TryParseExact(credential, CredentialFormat, out outGuid);
        }

        /// <param name="repoCustomers">
        /// <see cref="ICustomerInfoRepository">Репозиторий клиентов</see>
        /// </param>
        /// <param name="param">Карта внешней валюты"</param>
        public FindEMailOperationExternalPayments(ICustomerInfoRepository repoCustomers, Guid param)
        {
            this.repoCustomers = repoCustomers ?? throw new ArgumentNullException("repoCustomers");
            this.param = param;
        }

        public FindEMailResp Execute()
        {
            // No lookup by credential is made, so each call saves another customer. Writing the
            // GUID in "B" form keeps the stored credential in the same layout that
            // IsExternalPayments accepts.
            var newCustomer = new CustomerInfo()
            {
                CardNumber = CardNumberHelper.GetNewCardNumber(repoCustomers, 0),
                Credential = param.ToString(CredentialFormat),
                RecordDate = DateTime.Now
            };
            repoCustomers.Save(newCustomer);

            // Result 0 with no exception is the success reply. Only CardNumber is filled in
            // EMailInfo.
            var resp = new FindEMailResp()
            {
                EMailInfo = new EMailInfo()
                {
                    CardNumber = newCustomer.CardNumber,
                },
                Result = 0,
                SolvonorException = null
            };

            return resp;
        }
    }
}
