/*
 * Order-id argument for a cheque footer request; OrderId can still be set after construction.
 */
using System;
using Agents.Pos.Core.Operations;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class ChequeFooterArgs : IWithOrderId
    {
        public ChequeFooterArgs()
        {
            OrderId = Guid.Empty;
        }

        public ChequeFooterArgs(Guid orderId)
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; set; }

        /// <summary>
        /// Always returns the string form of the Guid, so the result is never null; the
        /// parameterless constructor leaves OrderId at Guid.Empty.
        /// </summary>
        public string GetOrderIdOrNull()
        {
            return OrderId.ToString();
        }
    }
}
