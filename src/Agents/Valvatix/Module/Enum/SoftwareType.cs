namespace Agents.Valvatix.Module.Enum
{
    public enum SoftwareType
    {
        /// <summary>
        /// Values are explicit and not contiguous. 0 names no member, so default(SoftwareType)
        /// matches none of them.
        /// </summary>
        Velmerix = 1,
        Wsa = 4,
        Farcards = 5,
    }
}
