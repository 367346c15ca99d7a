/*
 * Single-fr variant of the loyalty discount push, with tasks kept in a repository. A task is
 * pushed only when its order appears in the cash server's default order list and is not locked. A
 * task is removed when its order is gone, or after a push that raised no exception. A locked order
 * or a failed push leaves the task stored for a later run. Differences are judged per wallet code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.TinyWorker;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;

using NLog;

using Pos.Api.v2.Contracts;

using Guard = Dawn.Guard;

namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    public class PushLoyaltyDiscountJobSingleFr : PushLoyaltyDiscountJobBase
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly IPushDiscountTaskInfoRepository repoPushDiscountTasks;

        public PushLoyaltyDiscountJobSingleFr(
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            RkAppSettings settings) :
            base(rk7OrderDataProvider, rk7OrderListDataProvider, settings)
        {
            this.repoPushDiscountTasks = repoPushDiscountTasks;
        }

        protected override PushDiscountTaskInfo GetNextTask(long taskId)
        {
            // Delegates to the repository with the id cursor that Do keeps.
            return repoPushDiscountTasks.GetNext(taskId);
        }

        protected override IList<WalletPayment> FilterDifferentPayments(IEnumerable<WalletPayment> solvonorPayments, IEnumerable<WalletPayment> orderPayments)
        {
            var res = new List<WalletPayment>();
            // With no task payments nothing is pushed. With no order payments every task payment
            // is pushed.
            if (solvonorPayments is null || !solvonorPayments.Any())
            {
                return res;
            }

            if (orderPayments is null || !orderPayments.Any())
            {
                return solvonorPayments.ToList();
            }

            foreach (var wallet in solvonorPayments)
            {
                // For example, task {W1:100, W2:50} against order {W1:100, W2:30} yields only
                // W2:50. A task wallet W3 absent from the order is added too. Order wallets
                // missing from the task are never returned.
                var orderPaymentToCompare = orderPayments.FirstOrDefault(wp => wp.WalletCode == wallet.WalletCode);
                if (orderPaymentToCompare != null)
                {
                    if (wallet.Sum - orderPaymentToCompare.Sum != 0)
                    {
                        res.Add(wallet);
                    }
                }
                else
                {
                    res.Add(wallet);
                }
            }

            return res;
        }

        protected override void ProcessTask(PushDiscountTaskInfo task)
        {
            logger.Debug($"Begin processing task for order [{task.OrderGuid}]");
            // Removal after base.ProcessTask happens only if the push returns normally. An
            // exception skips the removal and reaches Do, so the task stays for a retry.
            try
            {
                //search exists
                var orderList = Rk7GetOrderListDataProvider.GetFilteredDataAsync(Rk7OrderListDataProvider.DefaultFilter).GetAwaiter().GetResult();
                // The order is found in the list by guid, ignoring case, before the full order is
                // loaded. Missing or locked orders are therefore caught without a push attempt.
                var existentOrder = orderList.FirstOrDefault(o => string.Equals(o.Guid, task.OrderGuid, StringComparison.OrdinalIgnoreCase));

                if (existentOrder is null)
                {
                    repoPushDiscountTasks.Remove(task.Id);
                    logger.Warn($"Order guid [{task.OrderGuid}] not found in cashserver db, push discount task killed");
                    return;
                }

                // Returning without removal keeps the task. Do moves past it for this run, so it
                // is tried again on the next job execution.
                if (existentOrder.Locked)
                {
                    //push task will be processed in next iteration
                    logger.Info($"Order guid [{task.OrderGuid}] is locked on cashbox server, task will be processed on next iteration");
                    return;
                }

                //update discounts in rk7 order
                base.ProcessTask(task);

                //remove task
                repoPushDiscountTasks.Remove(task.Id);
            }
            finally
            {
                logger.Debug($"End processing task for order [{task.OrderGuid}]");
            }
        }
    }
}
