namespace Agents.Valvatix.Module.Enum
{
    public enum FileExtension
    {
        /// <summary>
        /// Undefined is 0, the value of an unset field.
        /// </summary>
        Undefined,
        Zip,
        Msi
    }
}
