/*
 * Identifies a user reference by a token and an optional position in a batch request, with value
 * equality that agrees with its hash code. Two instances are equal exactly when both BatchIndex
 * and Token match, so either one alone does not identify a reference.
 */
using System;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts.ApiSender
{
    public sealed class UserRefParam : IEquatable<UserRefParam>
    {
        /// <summary>
        /// Индекс в запросе.
        /// </summary>
        [JsonProperty("batchIndex")]
        public int? BatchIndex { get; set; }

        /// <summary>
        /// Токен.
        /// </summary>
        [JsonProperty("token")]
        public string Token { get; set; }

        public override string ToString()
        {
            // Null fields print as empty text, e.g. a missing index gives [Token=abc BatchIndex=].
            return "[Token=" + Token + " BatchIndex=" + BatchIndex + "]";
        }

        #region Implementation of IEquatable<UserRefParam>

        public bool Equals(UserRefParam other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two null BatchIndex values count as equal, as do two null Tokens; the token
            // comparison is ordinal and case-sensitive.
            return BatchIndex == other.BatchIndex && string.Equals(Token, other.Token);
        }

        #endregion

        #region Overrides of Object

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is UserRefParam userRefParam && Equals(userRefParam);
        }

        public override int GetHashCode()
        {
            // Mixes the same two fields that Equals compares, so equal instances hash alike; a
            // null BatchIndex hashes as 0 and a null Token adds 0.
            return BatchIndex.GetHashCode() * 397 ^ (Token != null ? Token.GetHashCode() : 0);
        }

        #endregion
    }
}
