/*
 * Rollback of this kind of return is refused: the object is built with only its parameters and a
 * logger, and Execute throws InvalidOperationException on every call.
 */
using NLog;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using System;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    public sealed class ReturnRollbackChModeTransaction : TransactionBase
    {
        public ReturnRollbackChModeTransaction(TransactionsExParam param)
            : base(null, null, null, null, null, null, null, param, LogManager.GetCurrentClassLogger()) { }

        protected override TransactionsExResp Execute()
        {
            throw new InvalidOperationException();
        }
    }
}
