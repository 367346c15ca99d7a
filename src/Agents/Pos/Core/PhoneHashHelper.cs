/*
 * Turns a phone number into a lowercase hex digest. The UTF-8 bytes are hashed with SHA-1 together
 * with the fixed Salt, the digest is re-hashed with the salt for 35 rounds in total, and the
 * result is hex-encoded.
 */
using System.Security.Cryptography;
using System.Text;

namespace Agents.Pos.Core
{
	public static class PhoneHashHelper
	{
		private static readonly byte[] Salt = HexToBytes("0000000000000000000000000000000000000000");

		private static string ToHexString(this byte[] bytes)
		{
			var sb= new StringBuilder(bytes.Length * 2);

			foreach (var @byte in bytes) sb.Append(@byte.ToString("x2"));

			return sb.ToString();
		}

		private static byte[] HexToBytes(this string hexString)
		{
			// Each pair of characters is read as one base-16 byte, e.g. "ff" gives 255. An
			// odd-length string makes the last Substring call throw.
			var bytes = new byte[hexString.Length / 2];
			for (var i = 0; i < hexString.Length; i += 2)
				bytes[i / 2] = System.Convert.ToByte(hexString.Substring(i, 2), 16);
			return bytes;
		}

		private static byte[] GetHash(byte[] bytes, byte[] salt = null, int iterationCount = 1)
		{
			salt = salt ?? new byte[0];
			using (HashAlgorithm hashAlgoritm = new SHA1Managed())
			{
				var hash = hashAlgoritm.ComputeHash(bytes.ConcatTo(salt));
				// The first hash is computed before the loop, so iterationCount 35 gives 35
				// hashes, and 1 or less gives one.
				for (var i = 1; i < iterationCount; i++)
				{
					hash = hashAlgoritm.ComputeHash(hash.ConcatTo(salt));
				}
				return hash;
			}
		}

		private static T[] ConcatTo<T>(this T[] array1, T[] array2)
		{
			var result = new T[array1.Length + array2.Length];
			array1.CopyTo(result, 0);
			array2.CopyTo(result, array1.Length);
			return result;
		}

		public static string GetHash(string phone)
		{
			byte[] bytesOfPhone = Encoding.UTF8.GetBytes(phone);

			var bytes = GetHash(bytesOfPhone, Salt, 35);
			return bytes.ToHexString();
		}
	}
}
