/*
 * Check-in that delegates all work to a CheckinOperation built with the failed-promocode footer.
 * It also records the checked-in orders in the check-in repository. When the same repository is
 * shared, that record is what FastOperationBase reads through HasCheckin to choose between the
 * remote and the local path.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Operations.Slow;

namespace Agents.Pos.Velmerix.Bll.Operations.Fast
{
    public class CheckinFastOperation : OperationBase<CheckinArgs, CheckinResult>
    {
        private readonly ICheckinRepository checkinRepository;
        private readonly CheckinOperation classicOperation;

        public CheckinFastOperation(FooterBuilders footers, BatchSender sender, ICheckinRepository checkinRepository,
                                    TimeSpan syncTimeout)
            : base(sender)
        {
            this.checkinRepository = checkinRepository;
            classicOperation = new CheckinOperation(footers.FailedPromocodeFooter, sender, syncTimeout);
        }

        public override CheckinResult DoRemote(CheckinArgs request)
        {
            CheckinResult result = null;
            if (request.Auth != null)
            {
                result = classicOperation.DoRemote(request);
            }

            // The order is registered when the classic call returned a result, or when there is no
            // Auth (an external check-in, which returns null without a server call). A null result
            // or an exception from the classic call leaves the order unregistered.
            if ((result != null) || request.Auth == null)
            {
                checkinRepository.RegistrateCheckin(new[] { request.OrderAndLimits.Order.Id });
            }
            return result;
        }

        public override CheckinResult DoLocal(CheckinArgs request)
        {
            return classicOperation.DoLocal(request);
        }
    }
}
