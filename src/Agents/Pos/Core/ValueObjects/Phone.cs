/*
 * Wraps a phone hash.
 */
namespace Agents.Pos.Core.ValueObjects
{
    public class Phone
    {
        /// <summary>
        /// Returns null for a null, empty or whitespace-only hash; the constructor itself accepts
        /// any value.
        /// </summary>
        public static Phone GetOrNull(string phoneHash)
        {
            return string.IsNullOrWhiteSpace(phoneHash) ? null : new Phone(phoneHash);
        }

        public Phone(string phoneHash)
        {
            PhoneHash = phoneHash;
        }

        public string PhoneHash { get;}
    }
}
