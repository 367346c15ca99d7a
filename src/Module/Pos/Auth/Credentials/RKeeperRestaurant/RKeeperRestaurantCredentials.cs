/*
 * Holds RKeeper.Restaurant POS credentials as a restaurant identity and a secret, with the
 * identity kept and serialized only in its AES-encrypted Base64 form. The constructor and JSON
 * deserialization take an identity that is already encrypted. CreateFromRawRestaurantId encrypts a
 * plain identity first, and DecryptRestaurantId reverses it. Both directions use the one static
 * key and IV in InnerCryptography, so a value encrypted by one decrypts with the other.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using Module.Pos.Auth.Credentials.Abstractions;
using Newtonsoft.Json;

namespace Module.Pos.Auth.Credentials.RKeeperRestaurant
{
	/// <summary>
	/// Представляет авторизационные данные RKeeper.Restaurant. Внутренний реализационный класс.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RKeeperRestaurantCredentials :
		IPosCredentials
	{
		/// <summary>
		/// Internal Id схемы pos-авторизации.
		/// </summary>
		private const string RKeeperRestaurantIdSchemaName = "RKeeperRestaurant";

		/// <summary>
		/// Stored exactly as received; nothing checks that it is valid Base64 ciphertext, so a bad
		/// value fails only later, in DecryptRestaurantId.
		/// </summary>
		[JsonProperty("identity", Required = Required.Always)]
		public string Base64EncryptedRestaurantId { get; }

		[JsonProperty("secret", Required = Required.Always)]
		public string Password { get; }

		/// <summary>
		/// Not serialized; every instance reports the same constant schema name.
		/// </summary>
		[JsonIgnore]
		public string Schema { get; } = RKeeperRestaurantIdSchemaName;

		/// <summary>
		/// Rejects null, empty or whitespace-only values with ArgumentException, and keeps the
		/// identity as given without decrypting it.
		/// </summary>
		[JsonConstructor]
		public RKeeperRestaurantCredentials([JetBrains.Annotations.NotNull] string identity, [JetBrains.Annotations.NotNull][JsonProperty("secret")] string password)
		{
			if (string.IsNullOrWhiteSpace(identity))
			{
				throw new ArgumentException($"{nameof(identity)} can not be null, empty or consist only of white-spaces");
			}

			if (string.IsNullOrWhiteSpace(password))
			{
				throw new ArgumentException($"{nameof(password)} can not be null, empty or consist only of white-spaces");
			}

			this.Base64EncryptedRestaurantId = identity;
			this.Password = password;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static RKeeperRestaurantCredentials CreateFromRawRestaurantId([JetBrains.Annotations.NotNull] string rawRestaurantId, [JetBrains.Annotations.NotNull] string password)
		{
			if (string.IsNullOrWhiteSpace(rawRestaurantId))
			{
				throw new ArgumentException($"{nameof(rawRestaurantId)} can not be null, empty or consist only of white-spaces");
			}

			if (string.IsNullOrWhiteSpace(password))
			{
				throw new ArgumentException($"{nameof(password)} can not be null, empty or consist only of white-spaces");
			}

			// Example: "42" is turned into UTF-8 bytes, encrypted, and returned as Base64 text,
			// which the constructor then stores unchanged.
			var encryptedRestaurantId = InnerCryptography.Encrypt(rawRestaurantId);
			return new RKeeperRestaurantCredentials(encryptedRestaurantId, password);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string DecryptRestaurantId()
		{
			return InnerCryptography.Decrypt(Base64EncryptedRestaurantId);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		private static class InnerCryptography
		{
			/// <summary>
			/// One shared Aes instance; each call builds its own encryptor or decryptor from it,
			/// passing the key and IV explicitly.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static readonly SymmetricAlgorithm AesAlgorithm = Aes.Create();

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			private static readonly byte[] key = new byte[32];

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			private static readonly byte[] iv = new byte[16];

			[EditorBrowsable(EditorBrowsableState.Never)]
			public static string Encrypt(string input)
			{
				using (var encryptor = AesAlgorithm.CreateEncryptor(key, iv))
				{
					return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(input), encryptor));
				}
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public static string Decrypt(string input)
			{
				using (var decryptor = AesAlgorithm.CreateDecryptor(key, iv))
				{
					// FromBase64String throws FormatException on non-Base64 text, and ciphertext
					// with a wrong length or padding throws CryptographicException when the crypto
					// stream is closed.
					var decrypted = Transform(Convert.FromBase64String(input), decryptor);
					return Encoding.UTF8.GetString(decrypted);
				}
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			private static byte[] Transform(byte[] data, ICryptoTransform crypt)
			{
				using (var memoryStream = new MemoryStream())
				{
					// The inner using must end before ToArray, because disposing the CryptoStream
					// writes the final padded block; reading the buffer earlier would lose the
					// last bytes.
					using (var cs = new CryptoStream(memoryStream, crypt, CryptoStreamMode.Write))
					{
						cs.Write(data, 0, data.Length);
					}

					return memoryStream.ToArray();
				}
			}
		}
	}
}
