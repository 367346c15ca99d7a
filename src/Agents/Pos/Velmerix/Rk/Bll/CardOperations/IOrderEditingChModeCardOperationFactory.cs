/*
 * Builds an ICardOperation from a GetCardInfoExParam; the caller then runs Execute on the returned
 * instance.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    public interface IOrderEditingChModeCardOperationFactory
    {
        ICardOperation GetInstance(GetCardInfoExParam param);
    }
}
