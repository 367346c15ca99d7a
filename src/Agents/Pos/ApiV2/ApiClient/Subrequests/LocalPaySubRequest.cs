/*
 * Batch item for a local pay on an order. It keeps the order id, transaction id, wallet payments
 * and extra info, and builds the request from them.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using Pos.Api.v2.Contracts;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class LocalPaySubRequest : ISubRequest
    {
        private readonly Guid orderId;
        private readonly WalletPayment[] payments;
        private readonly LocalPayAdditionInfo additionInfo;
        private readonly Guid transactionId;

        public LocalPaySubRequest(Guid orderId, Guid transactionId, WalletPayment[] payments, LocalPayAdditionInfo additionInfo)
        {
            this.orderId = orderId;
            this.transactionId = transactionId;
            this.payments = payments;
            this.additionInfo = additionInfo;
        }

        /// <summary>
        /// batchIndex is not used; the request depends only on the stored values.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetLocalPayRequest(orderId, transactionId, payments, additionInfo);
        }
    }
}
