/*
 * Wraps activating a user binding by code as a POS operation. The remote path sends one subrequest
 * through the batch sender and returns null. The local path has no fallback and hands off to
 * ThrowServiceUnavaliable.
 */
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Pos.Api.v2.Contracts;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.Operations;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class ActivateUserBindingOperation : OperationBase<string, object>
    {
        public ActivateUserBindingOperation(BatchSender sender) : base(sender)
        {
        }

        public override object DoRemote(string activationCode)
        {
           Sender.Execute(new ActivateUserBindingSubRequest(activationCode));
            return null;
        }

        public override object DoLocal(string activationCode)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
