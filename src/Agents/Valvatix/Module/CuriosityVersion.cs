namespace Agents.Valvatix.Module
{
    /// <summary>
    /// A public static field rather than a const, so it can be reassigned at run time.
    /// </summary>
    internal static class CuriosityVersion
    {
        public static int Version = 1;
    }
}
