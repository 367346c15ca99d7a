namespace Agents.Valvatix.Module.Helpers
{
    /// <summary>
    /// Console is 0, the value of an unset field.
    /// </summary>
    public enum ApplicationType
    {
        Console,
        Service
    }
}
