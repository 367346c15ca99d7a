/*
 * Runs the single-FR loyalty discount push only when the organization is not configured as
 * multi-FR. In multi-FR mode it returns JobResult.Nothing. The single-FR job is built once in the
 * constructor from the providers, the push-task repository and AppSettings, and it is reused on
 * every run. A null configuration throws ArgumentNullException.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    using System;
    using System.Collections.Generic;

    using Agents.Pos.Common.DataProvider;
    using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.TinyWorker;

    using Module.Rk7XmlInterface.Client.Dto;

    public class PushLoyaltyDiscountDispatcherJob : IJob
    {
        private readonly IConfiguration configuration;

        private readonly IJob jobSingleFr;

        public PushLoyaltyDiscountDispatcherJob(IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider, IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider, IPushDiscountTaskInfoRepository repoPushDiscountTasks, IConfiguration configuration)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this.jobSingleFr = new PushLoyaltyDiscountJobSingleFr(rk7OrderDataProvider, rk7OrderListDataProvider, repoPushDiscountTasks, configuration.AppSettings);
        }

        public JobResult Do()
        {
            if (this.configuration.GetOrganizationSettings().MultiFr)
            {
                return JobResult.Nothing;
            }

            return this.jobSingleFr.Do();
        }
    }
}
