/*
 * Batch item that sends an order's wallet sums for bonuses; the array is kept as given, and the
 * batch index passed to GetRequest is not used.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using Pos.Api.v2.Contracts;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{

    public class SetSumForBonusesSubRequest : ISubRequest
    {
        private readonly Guid orderId;
        private readonly WalletSumForBonus[] sums;

        public SetSumForBonusesSubRequest(Guid orderId, WalletSumForBonus[] sums)
        {
            this.orderId = orderId;
            this.sums = sums;
        }

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetSetSumForBonusesRequest(orderId, sums);
        }
    }
}
