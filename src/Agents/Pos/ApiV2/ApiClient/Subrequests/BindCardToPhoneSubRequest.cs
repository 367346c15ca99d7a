/*
 * Wraps binding a card to a phone number as a batchable subrequest. It keeps both strings and
 * passes them to Requests.GetBindCardToPhoneRequest whenever GetRequest is called.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using JetBrains.Annotations;

    public class BindCardToPhoneSubRequest : ISubRequest
    {
        private readonly string cardTrackOrNumber;

        private readonly string phoneNumber;

        #region Constructors and Destructors

        public BindCardToPhoneSubRequest(string cardTrackOrNumber, string phoneNumber)
        {
            this.cardTrackOrNumber = cardTrackOrNumber;
            this.phoneNumber = phoneNumber;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored, and both values become URI parameters of a PUT to user/bind.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetBindCardToPhoneRequest(this.cardTrackOrNumber, this.phoneNumber);
        }

        #endregion
    }
}
