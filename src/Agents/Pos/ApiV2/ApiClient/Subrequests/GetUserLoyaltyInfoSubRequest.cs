/*
 * Sub-request for the loyalty info of a user that an earlier item of the same batch produces,
 * referring to that item through its batch index.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.ApiSender;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class GetUserLoyaltyInfoSubRequest : ISubRequest<UserLoyaltyInfo>
    {
        private readonly SubrequestResult userBatchItem;

        public GetUserLoyaltyInfoSubRequest(SubrequestResult userBatchItem)
        {
            this.userBatchItem = userBatchItem ?? throw new ArgumentNullException("userBatchItem");
            
        }

        /// <summary>
        /// Its own batchIndex is ignored; the reference points at userBatchItem.BatchIndex instead.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetGetUserLoyaltyInfoRequest(new UserRefParam { BatchIndex = userBatchItem.BatchIndex });
        }
    }
}
