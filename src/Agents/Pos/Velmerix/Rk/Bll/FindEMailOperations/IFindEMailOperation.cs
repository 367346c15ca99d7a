/*
 * An operation whose single Execute call produces a FindEMailResp.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations
{
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    public interface IFindEMailOperation
    {
        FindEMailResp Execute();
    }
}
