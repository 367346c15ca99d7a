/*
 * Fetches user data for a user who is found by another subrequest's BatchIndex instead of a
 * credential, so it belongs in the same batch as that subrequest. It declares a UserData result.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using JetBrains.Annotations;

    using global::Pos.Api.v2.Contracts;
    using global::Pos.Api.v2.Contracts.ApiSender;

    public class GetUserDataSubRequest : ISubRequest<UserData>
    {
        #region Fields

        private readonly SubrequestResult userBatchItem;

        #endregion

        #region Constructors and Destructors

        public GetUserDataSubRequest(SubrequestResult userBatchItem)
        {
            this.userBatchItem = userBatchItem;
        }

        #endregion

        #region Public methods

        public PosApiRequest GetRequest(int batchIndex)
        {
            // Only the stored result's BatchIndex goes into the JSON body. This subrequest's own
            // batchIndex argument is ignored.
            return Requests.GetGetUserDataRequest(new UserRefParam { BatchIndex = this.userBatchItem.BatchIndex });
        }

        #endregion
    }
}
