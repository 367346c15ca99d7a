namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    /// <summary>A subrequest whose answer is deserialized as TAnswer.</summary>
    public interface ISubRequest<TAnswer> : ISubRequest
    {
    }
}
