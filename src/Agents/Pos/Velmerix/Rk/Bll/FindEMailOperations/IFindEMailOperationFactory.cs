/*
 * Creates an IFindEMailOperation from a FindEMailParam, ready for its Execute call.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations
{
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    public interface IFindEMailOperationFactory
    {
        IFindEMailOperation GetInstance(FindEMailParam param);
    }
}
