using System;
using System.Security.Cryptography;
using System.Text;
using Module.Pos.Auth.Credentials.Abstractions;
using Newtonsoft.Json;

namespace Module.Pos.Auth.Credentials.Default
{
	/// <summary>
	/// Авторизационные данные точки по внешнему идентификатору и пин-коду; пин-код передаётся как SHA-256 (hex).
	/// </summary>
	public class DefaultPosCredentials :
		IPosCredentials
	{
		private const string DefaultSchemaName = "Default";

		[JsonProperty("identity", Required = Required.Always)]
		public string Identity { get; }

		[JsonProperty("secret", Required = Required.Always)]
		public string PasswordHash { get; }

		[JsonIgnore]
		public string Schema { get; } = DefaultSchemaName;

		[JsonConstructor]
		public DefaultPosCredentials(string identity, string secret)
		{
			this.Identity = identity;
			this.PasswordHash = secret;
		}

		public static DefaultPosCredentials CreateFromRawPassword(string identity, string rawPassword)
		{
			if (string.IsNullOrWhiteSpace(identity))
			{
				throw new ArgumentException($"{nameof(identity)} can not be null, empty or consist only of white-spaces");
			}

			if (string.IsNullOrWhiteSpace(rawPassword))
			{
				throw new ArgumentException($"{nameof(rawPassword)} can not be null, empty or consist only of white-spaces");
			}

			using (var sha = SHA256.Create())
			{
				var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(rawPassword));
				return new DefaultPosCredentials(identity, BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant());
			}
		}
	}
}
