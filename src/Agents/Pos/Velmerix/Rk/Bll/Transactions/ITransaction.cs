/*
 * Declares a transaction that can be tagged with a global request id and whose Execute returns a
 * TransactionsExResp.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    public interface ITransaction : IGlobalRequestable<ITransaction>
    {
        TransactionsExResp Execute();
    }
}
