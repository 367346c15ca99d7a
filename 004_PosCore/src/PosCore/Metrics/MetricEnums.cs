namespace Agents.Pos.Core.Metrics
{
    public enum ExecutionMode
    {
        Unknown,
        Local,
        Remote,
        SwitchedToLocal
    };

    public enum MetricLevel
    {
        Unknown,
        Normal = 2,
        Error = 5
    }
}
