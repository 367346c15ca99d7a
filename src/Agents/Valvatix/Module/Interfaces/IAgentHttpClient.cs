using System.Net.Http;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface IAgentHttpClient
    {
        /// <summary>
        /// Synchronous: returns the response itself rather than a task.
        /// </summary>
        HttpResponseMessage Send(HttpRequestMessage request);
    }
}
