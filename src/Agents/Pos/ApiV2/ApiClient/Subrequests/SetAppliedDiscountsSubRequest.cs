/*
 * Batch item that sets the discounts applied to an order; the discount array is kept as given and
 * passed on when GetRequest builds the request, which ignores its batch index.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using Pos.Api.v2.Contracts;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class SetAppliedDiscountsSubRequest : ISubRequest
    {
        private readonly Guid orderId;
        private readonly AppliedDiscount[] discounts;

        public SetAppliedDiscountsSubRequest(Guid orderId, AppliedDiscount[] discounts)
        {
            this.orderId = orderId;
            this.discounts = discounts;
        }

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetSetAppliedDiscountsRequest(orderId, discounts);
        }
    }
}
