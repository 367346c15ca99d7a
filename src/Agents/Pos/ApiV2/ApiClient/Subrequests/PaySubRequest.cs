/*
 * Batch item for paying an order with wallet payments under a transaction id; GetRequest builds
 * the pay request from these values and ignores its batch index argument.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using Pos.Api.v2.Contracts;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class PaySubRequest : ISubRequest
    {
        private readonly Guid orderId;
        private readonly WalletPayment[] payments;
        private readonly Guid transactionId;

        public PaySubRequest(Guid orderId, Guid transactionId, WalletPayment[] payments)
        {
            this.orderId = orderId;
            this.payments = payments;
            this.transactionId = transactionId;
        }

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetPayRequest(orderId, transactionId, payments);
        }
    }
}
