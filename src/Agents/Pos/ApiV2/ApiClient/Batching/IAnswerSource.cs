/*
 * Lets a batch deliver raw reply strings to typed and untyped holders alike.
 */
namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    public interface IAnswerSource
    {
        ISubRequest Subrequest { get; }
        void SetAnswer(string val);
        bool HasAnswer { get; }
    }
}
