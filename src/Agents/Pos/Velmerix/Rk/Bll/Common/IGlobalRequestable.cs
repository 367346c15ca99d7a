/*
 * Lets an object carry an optional global request id; SetGlobalRequestId returns T, so the call
 * can be chained.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
    using System;

    public interface IGlobalRequestable<T>
    {
        T SetGlobalRequestId(Guid globalRequestId);

        Guid? GlobalRequestId { get; }
    }
}
