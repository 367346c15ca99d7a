/*
 * Fetches user data only through the remote sender, passing along the optional sync timeout. The
 * local path has no cached answer and throws ServiceUnavailableException, so no user data is
 * available offline.
 */
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class GetUserInfoOperation : OperationBase<UserSearchRequest, UserInfoResult>
    {
        private readonly TimeSpan? syncTimeout;

        public GetUserInfoOperation(ApiV2.ApiClient.Batching.BatchSender sender, TimeSpan? syncTimeout)
            : base(sender)
        {
            this.syncTimeout = syncTimeout;
        }

        public override UserInfoResult DoRemote(UserSearchRequest request)
        {
            return Sender.SendUserDataRequest(request, syncTimeout);
        }
        
        public override UserInfoResult DoLocal(UserSearchRequest request)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
