/*
 * Pushes loyalty discounts into cash server orders. It walks pending tasks by id, compares each
 * task's wallet payments with the prepays already on the order, and writes the differing ones back
 * through the XML interface SaveOrder call. Subclasses supply where tasks come from and how
 * differences are picked, and may wrap ProcessTask with extra checks. Settings decide how prepays
 * map to wallets and which XML user is recorded as author. A failing task is logged and the run
 * moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Helpers;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.TinyWorker;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;

using NLog;

using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    public abstract class PushLoyaltyDiscountJobBase : IJob
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public PushLoyaltyDiscountJobBase(
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            RkAppSettings settings)
        {
            Rk7OrderDataProvider = rk7OrderDataProvider;
            Rk7GetOrderListDataProvider = rk7OrderListDataProvider;
            this.Settings = settings;
            // The XML interface client is created once per job instance from the connection
            // settings and reused for every task.
            Rk7Client = Rk7ClientFactory.Create(settings.RkeeperXmlInterface);
        }

        /// <summary>
        /// The explicit interface member forwards to the protected virtual Do, so derived jobs can
        /// override the run.
        /// </summary>
        JobResult IJob.Do()
        {
            return Do();
        }

        protected virtual JobResult Do()
        {
            logger.Debug("Job execution begin");
            try
            {
                // The cursor starts at 1 and after each task moves to task.Id + 1. The next
                // request therefore begins after the task just handled, whether it succeeded,
                // failed or was left in place. The loop ends when GetNextTask returns null.
                long taskId = 1;
                while (true)
                {
                    var task = GetNextTask(taskId);
                    if (task == null)
                    {
                        break;
                    }

                    // Catching per task keeps one bad order from stopping the rest. Only failures
                    // outside ProcessTask, such as from GetNextTask, end the run with an error
                    // result.
                    try
                    {
                        ProcessTask(task);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                    }

                    taskId = task.Id + 1;
                }

                return JobResult.Info("Done");
            }
            catch (Exception ex)
            {
                return JobResult.Error("Push loyalty discount error, Exception[" + ex.GetType().Name + "], Message[" + ex.Message + "], Stack trace[" + ex.StackTrace + "]");
            }
            finally
            {
                logger.Debug("Job execution end");
            }
        }

        protected abstract PushDiscountTaskInfo GetNextTask(long taskId);

        protected virtual void ProcessTask(PushDiscountTaskInfo task)
        {
            var rkOrder = Rk7OrderDataProvider.GetFilteredDataAsync(task.OrderGuid).GetAwaiter().GetResult();
            // Both sides are reduced to wallet payments so IsEqual can compare them. If they
            // match, the prepay list stays empty and nothing is sent.
            var orderPayments = rkOrder.GetPrepayItems().ToWalletPayments(Settings.TsMode);
            var solvonorPayments = task.ToWalletPayments();
            IList<Rk7PrepayItem> prepaysList = new List<Rk7PrepayItem>();
            if (!solvonorPayments.IsEqual(orderPayments))
            {
                //payments amounts differs, create new prepays list
                var paymentsToUpload = FilterDifferentPayments(solvonorPayments, orderPayments);
                prepaysList = paymentsToUpload.Select(wp => wp.ToPrepayItem(Settings, rkOrder.Guid)).ToList();
                //refunds
                if(prepaysList.Any())
                {
                    // Prepays already on the order whose Guid matches a new item, ignoring case,
                    // are flagged IsDeleted. They are sent in the same list, so one save both
                    // removes the old entries and adds the new ones.
                    var rkDiscountsByFarcards = rkOrder.GetPrepayItems().Where(pi => prepaysList.Any(p => string.Equals(p.Guid, pi.Guid, StringComparison.OrdinalIgnoreCase))).Select(pi =>
                    {
                        pi.IsDeleted = true;
                        return pi;
                    }).ToList();
                    if (rkDiscountsByFarcards.Any())
                    {
                        prepaysList = prepaysList.Concat(rkDiscountsByFarcards).ToList();
                    }
                }
            }

            // An empty list skips the SaveOrder call. This happens when payments were equal or no
            // wallet was picked as different.
            if (prepaysList.Any())
            {
                PushDiscount(rkOrder, prepaysList);
            }
        }

        private void PushDiscount(Rk7Order rkOrder, IEnumerable<Rk7PrepayItem> prepayList)
        {
            // The save locks the order's own station and records one session. Its author and
            // creator are both the configured XML user, given as a braced GUID.
            var cmdSaveOrder = new Rk7CmdSaveOrder
            {
                Order = new Rk7OrderCmdItem
                {
                    Guid = rkOrder.Guid
                },
                LockStation = new Rk7RefItemBase { Code = rkOrder.Station.Code },
                Sessions = new List<Rk7SessionCmdItem>
                    {
                        new Rk7SessionCmdItem
                        {
                            Station = new Rk7RefItemBase
                                {
                                    Code = rkOrder.Station.Code
                                },
                            Author =  new Rk7RefItemBase
                                {
                                    Guid = Settings.TsMode.XmlUser.Guid.ToString("B")
                                },
                            Creator = new Rk7RefItemBase
                                {
                                    Guid = Settings.TsMode.XmlUser.Guid.ToString("B")
                                },
                            Prepays = prepayList.ToList()
                        }
                    }
            };
            var request = Rk7XmlInterfaceRequestFactory.SaveOrder(cmdSaveOrder);
            logger.Debug("request [" + XmlSerializerHelper.Current.SerializeToXml(request, Encoding.UTF8) + "]");
            var response = Rk7Client.CallAsync<Rk7QueryResultSaveOrder>(request).GetAwaiter().GetResult();
            logger.Debug("response [" + XmlSerializerHelper.Current.SerializeToXml(response, Encoding.UTF8) + "]");
            // Any status other than Ok becomes an exception carrying the server's error text. Do
            // logs it against this task.
            if (!response.Status.Equals(Rk7QueryResultStatusEnum.Ok))
            {
                throw new Exception("Error call xml interface method SaveOrder, message [" + response.ErrorText + "]");
            }
        }

        /// <summary>
        /// Returns the task payments that need pushing; each one is turned into a prepay item for
        /// the order.
        /// </summary>
        protected abstract IList<WalletPayment> FilterDifferentPayments(IEnumerable<WalletPayment> solvonorPayments, IEnumerable<WalletPayment> orderPayments);

        protected IFilteredDataProvider<Rk7Order, string> Rk7OrderDataProvider { get; }
        protected IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> Rk7GetOrderListDataProvider { get; }
        protected RkAppSettings Settings { get; }
        protected Rk7XmlInterfaceClient Rk7Client { get; }
    }
}
