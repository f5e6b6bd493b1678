/*
 * RSA signer using SHA-256 and PKCS#1 v1.5 padding. The key object must be RSAParameters: signing
 * needs the private fields, while verifying needs only the public ones.
 */
using System.Security.Cryptography;


namespace Sydenor.Backend.Jwt.Encoders
{
	public class Rs256JwtTokenEncoder : BaseJwtTokenEncoder
	{
		public Rs256JwtTokenEncoder() : base("RSACryptoServiceProvider", "RS256")
		{ }

		public override byte[] Encode(object key, byte[] value)
		{
			using (var sha = new RSACryptoServiceProvider())
			{
				sha.ImportParameters((RSAParameters) key);

				return sha.SignData(value, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			}
		}

		/// <summary>
		/// Uses VerifyData instead of re-signing, so a public-only key is enough, whereas the base
		/// recompute would need the private key.
		/// </summary>
		public override bool Verify(object key, byte[] rawData, byte[] signedData)
		{
			using (var sha = new RSACryptoServiceProvider())
			{
				sha.ImportParameters((RSAParameters) key);

				return sha.VerifyData(rawData, signedData, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			}
		}
	}
}
