/*
 * Chooses which find-email operation handles a request by inspecting the EMail field and the
 * organization settings, in a fixed order. A braced GUID wins first, then multi-fr mode, then JSON
 * that marks an anonymous marketing action. Anything else goes to the classic single-fr path with
 * the raw string. Every operation it builds shares the factory's customer repository.
 */
using System;
using System.Collections.Concurrent;
using Guard = Dawn.Guard;

using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations
{
    public class FindEMailOperationFactory : IFindEMailOperationFactory
    {
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly IConfiguration configuration;

        internal FindEMailOperationFactory(IConfiguration configuration, ICustomerInfoRepository repoCustomers)
        {
            this.configuration = configuration ?? throw new ArgumentNullException("configuration");
            this.repoCustomers = repoCustomers ?? throw new ArgumentNullException("repoCustomers");
        }

        public IFindEMailOperation GetInstance(FindEMailParam param)
        {
            // The GUID check runs before the settings are read, so GUID credentials take the
            // external payments path even in multi-fr mode.
            if (FindEMailOperationExternalPayments.IsExternalPayments(param.EMail))
            {
                return new FindEMailOperationExternalPayments(repoCustomers, Guid.ParseExact(param.EMail, "B"));
            }

            // In multi-fr mode the whole param is passed on and no JSON parsing is tried.
            if (configuration.GetOrganizationSettings().MultiFr)
            {
                return new FindEMailOperationMultiFrClassic(repoCustomers, param);
            }

            var incomeData = ToIncomeData(param.EMail);
            if (incomeData != null && IsAnonymousMarketingAction(incomeData))
            {
                return new FindEMailOperationSingleFrModern(incomeData, repoCustomers);
            }

            return new FindEMailOperationSingleFrClassic(repoCustomers, param.EMail);
        }

        /// <summary>
        /// Text that Json.NET rejects with a JsonException yields null. That sends the request to
        /// the classic path instead of failing.
        /// </summary>
        private static FindEMailIncomeData ToIncomeData(string value)
        {
            try
            {
                return JsonConvert.DeserializeObject<FindEMailIncomeData>(value);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static bool IsAnonymousMarketingAction(FindEMailIncomeData data)
        {
            // Any one condition is enough: {"AuthCode":"x"} with the flag false still selects the
            // modern operation.
            return data.IsAnonymousMarketingAction || !string.IsNullOrWhiteSpace(data.AuthCode) || !string.IsNullOrWhiteSpace(data.MagicCode);
        }
    }
}
