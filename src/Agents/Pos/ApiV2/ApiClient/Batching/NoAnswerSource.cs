/*
 * Answer holder for subrequests whose reply content is not needed; it only records that a reply
 * came.
 */
namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    public class NoAnswerSource : IAnswerSource
    {
        public NoAnswerSource(ISubRequest subrequest) => Subrequest = subrequest;

        public ISubRequest Subrequest { get; }

        public bool HasAnswer { get; private set; }

        // ReSharper disable once UnusedParameter.Local
        public void SetAnswer(string val)
        {
            // Unlike AnswerSource, repeated calls do not throw.
            HasAnswer = true;
        }
    }
}
