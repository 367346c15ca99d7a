namespace Agents.Valvatix.Module.Logging
{
    /// <summary>
    /// Members rise in severity, from Trace = 0 to Error = 4.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error
    }
}
