/*
 * Wraps binding a card track or number to a phone number as a POS operation. Remotely it sends one
 * subrequest built from both fields of the request and returns null. Locally there is no fallback.
 */
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Pos.Api.v2.Contracts;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.Operations;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class BindCardToPhoneOperation : OperationBase<CardAndPhone, object>
    {
        public BindCardToPhoneOperation(BatchSender sender) : base(sender)
        {
        }

        public override object DoRemote(CardAndPhone request)
        {
            // The value Execute returns is not read, because this call only needs the request to
            // be sent.
            Sender.Execute(new BindCardToPhoneSubRequest(request.CardTrackOrNumber, request.PhoneNumber));
            return null;
        }

        public override object DoLocal(CardAndPhone request)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
