/*
 * Declares a card operation that can be tagged with a global request id and whose Execute returns
 * a GetCardInfoExResp.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    public interface ICardOperation : IGlobalRequestable<ICardOperation>
    {
        GetCardInfoExResp Execute();
    }
}
