/*
 * Enums for how an operation ran and how severe a metric is. MetricLevel skips numbers so that
 * Error is 5, and only Error marks a sent event as an error.
 */
namespace Agents.Pos.Core.Metrics
{
    public enum ExecutionMode
    {
        Unknown,
        Local,
        Remote,
        SwitchedToLocal,
        RemoteAndLocal,
        Online,
        Offline
    };

    public enum MetricLevel
    {
        Unknown,
        Debug = 1,
        Normal = 2,
        Error = 5
    }
}
