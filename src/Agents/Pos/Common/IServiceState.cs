namespace Agents.Pos.Common
{
    using System;

    /// <summary>Availability of a remote service, as the HTTP client sees it.</summary>
    public interface IServiceState
    {
        bool ServiceIsAvailable { get; }

        event Action<IServiceState, Exception> ServiceBecomeOffline;

        event Action<IServiceState> ServiceBecomeOnline;
    }
}
