/*
 * Whether the organization works locally only, online only, or in hybrid mode.
 */
namespace Agents.Pos.Core.ValueObjects
{
    public enum OrganizationMode
    {
        LocalOnly = 0,
        
        OnlineOnly = 1,
        
        Hybrid = 2
    }
}
