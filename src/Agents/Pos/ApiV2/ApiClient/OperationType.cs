/*
 * Empty is the first member, so default(OperationType) is Empty.
 */
namespace Agents.Pos.ApiV2.ApiClient
{
    public enum OperationType
    {
        Empty,
        CancelPay,
        CloseOrder,
        Abort,
        Reset,
        Update,
        ResetClosed
    }
}
