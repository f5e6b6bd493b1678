/*
 * Encrypts and decrypts byte arrays and strings with one lazily created DES instance in CBC mode.
 * Its key is derived from a fixed passphrase, so data written in one run decrypts in the next. The
 * string overloads encode the text, encrypt the bytes and return Base64; decryption reverses these
 * steps and must use the same encoding.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PeldaRia.Utils.Security
{
	public static class SimpleCryptor
	{
		/// <summary>
		/// With its default mode, Lazy&lt;T&gt; builds the algorithm once even under concurrent
		/// first use; each call then makes its own encryptor or decryptor.
		/// </summary>
		private static readonly Lazy<SymmetricAlgorithm> algorithm = new Lazy<SymmetricAlgorithm>(CreateAlgorithm);

		public static byte[] Encrypt(byte[] input)
		{
			// Null and empty inputs come back unchanged rather than encrypted.
			if (input == null || input.Length == 0)
			{
				return input;
			}

			// TransformFinalBlock applies the default PKCS7 padding, so the output is a multiple
			// of 8 bytes: 5 bytes become 8, and 8 become 16.
			var encryptedBytes = algorithm.Value.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
			return encryptedBytes;
		}

		public static byte[] Decrypt(byte[] input)
		{
			if (input == null || input.Length == 0)
			{
				return input;
			}

			var decryptedBytes = algorithm.Value.CreateDecryptor().TransformFinalBlock(input, 0, input.Length);
			return decryptedBytes;
		}

		public static string Encrypt(string input, Encoding encoding)
		{
			if (string.IsNullOrEmpty(input))
			{
				return input;
			}

			var encryptedBytes = Encrypt(encoding.GetBytes(input));
			return System.Convert.ToBase64String(encryptedBytes);
		}

		public static string Encrypt(string input)
		{
			return Encrypt(input, Encoding.Unicode);
		}

		public static string EncryptAscii(string input)
		{
			return Encrypt(input, Encoding.ASCII);
		}

		public static string Decrypt(string input, Encoding encoding)
		{
			if (string.IsNullOrEmpty(input))
			{
				return input;
			}

			// Text that is not Base64 throws FormatException here; wrong or damaged ciphertext
			// fails in the decryptor.
			var decrypedBytes = System.Convert.FromBase64String(input);
			decrypedBytes = Decrypt(decrypedBytes);
			return encoding.GetString(decrypedBytes);
		}

		public static string Decrypt(string input)
		{
			return Decrypt(input, Encoding.Unicode);
		}

		public static string DecryptAscii(string input)
		{
			return Decrypt(input, Encoding.ASCII);
		}

		private static SymmetricAlgorithm CreateAlgorithm()
		{
			var des = DES.Create();
			des.Mode = CipherMode.CBC;
			des.Key = GenGibberish();
			// A fixed IV: a random one (each process's own) would not read back what an earlier start stored.
			des.IV = new byte[8];
			return des;
		}

		private static byte[] GenGibberish()
		{
			byte[] salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
			using (var pdb = new Rfc2898DeriveBytes("PASSWORD_PLACEHOLDER", salt, 100))
			{
				// PBKDF2 with 100 iterations; 8 bytes is the DES key size.
				return pdb.GetBytes(8);
			}
		}
	}
}
