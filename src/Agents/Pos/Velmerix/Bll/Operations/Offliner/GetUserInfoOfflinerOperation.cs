/*
 * Looks up guest data. DoRemote forwards the search request to Sender with the configured timeout.
 * DoLocal builds a search method from the request's credential and scope and queries the local
 * guest repository. It returns null when no guest matches, or the guest's user data wrapped in a
 * UserInfoResult. Neither path reads or changes any order.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    using System;

    public class GetUserInfoOfflinerOperation
        : OrderOfflinerOperationBase<UserSearchRequest, UserInfoResult>
    {
        private readonly IGuestRepository guestRepository;
        private readonly TimeSpan? syncTimeout;

        public GetUserInfoOfflinerOperation(BatchSender sender,
            CommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository,
            IGuestRepository guestRepository,
            TimeSpan? syncTimeout)
            : base(requestQueue, orderRepository, sender)
        {
            this.guestRepository = guestRepository;
            this.syncTimeout = syncTimeout;
        }

        public override UserInfoResult DoRemote(UserSearchRequest request)
        {
            return Sender.SendUserDataRequest(request, syncTimeout);
        }

        public override UserInfoResult DoLocal(UserSearchRequest request)
        {
            // The credential and search scope go through the same GuestSearchAuthMethod conversion
            // that the offline checkin uses for its guest lookup.
            var method = new GuestSearchAuthMethod(request.Credential, request.SearchScope).ToSearchMethod();
            var guest = guestRepository.GetOrNullBy(method);

            // A missing guest is reported as a null result, not as an exception.
            if (guest == null)
                return null;

            var userDataResult = guest.ToUserData();

            return new UserInfoResult {UserData = userDataResult};
        }
    }
}
