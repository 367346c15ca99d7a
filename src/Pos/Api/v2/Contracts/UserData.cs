/*
 * Describes a guest as seen by the POS: full name, birthday, photo address, guest id, a hash of
 * the state of the guest's data and optional balances. Every member is mapped for both
 * DataContract and Json.NET under the same camel-case names, and Notification carries an instance
 * in its UserData member. Balances is marked as not required in both mappings, so input without it
 * still deserializes, leaving the array null.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Модель представления данных о пользователе.
    /// </summary>
    [DataContract(Name = "userData")]
    public sealed class UserData
    {
        /// <summary>
        /// ФИО пользователя.
        /// </summary>
        [DataMember(Name = "fullName")]
        [JsonProperty("fullName")]
        public string FullName { get; set; }

        /// <summary>
        /// Дата рождения пользователя.
        /// </summary>
        [DataMember(Name = "birthday")]
        [JsonProperty("birthday")]
        public DateTime? Birthday { get; set; }

        /// <summary>
        /// URL аватарки пользователя.
        /// </summary>
        [DataMember(Name = "photoUrl")]
        [JsonProperty("photoUrl")]
        public string PhotoUrl { get; set; }
        
        /// <summary>
        /// Идентификатор гостя.
        /// </summary>
        [DataMember(Name = "guestId")]
        [JsonProperty("guestId")]
        public Guid GuestId { get; set; }
        
        /// <summary>
        /// Хэш состояния данных гостя.
        /// </summary>
        [DataMember(Name = "hash")]
        [JsonProperty("hash")]
        public int Hash { get; set; }
        
        /// <summary>
        /// Балансы гостя.
        /// </summary>
        [DataMember(Name = "balances", IsRequired = false)]
        [JsonProperty("balances", Required = Required.Default)]
        public BalanceInfo[] Balances { get; set; }
        
        public override string ToString()
        {
            // Each field goes on its own line; GuestId is labelled Id, and a null Birthday prints
            // as an empty value after its label.
            var sb = new StringBuilder()
                .AppendLine($"Id: {GuestId}")
                .AppendLine($"FullName: {FullName}")
                .AppendLine($"Birthday: {Birthday}")
                .AppendLine($"PhotoUrl: {PhotoUrl}")
                .AppendLine($"Hash: {Hash}")
                .AppendLine("Balances:")
                .AppendSequence(Balances);
            return sb.ToString();
        }
    }
}
