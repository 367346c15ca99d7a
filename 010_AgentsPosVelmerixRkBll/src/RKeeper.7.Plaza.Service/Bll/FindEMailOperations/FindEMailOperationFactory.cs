using System;
using System.Collections.Concurrent;
using Guard = Dawn.Guard;

using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.Pos.Velmerix.Rk.Bll.Models;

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

        private static bool IsAnonymousMarketingAction(FindEMailIncomeData data)
        {
            return data.IsAnonymousMarketingAction || !string.IsNullOrWhiteSpace(data.AuthCode) || !string.IsNullOrWhiteSpace(data.MagicCode);
        }
    }
}
