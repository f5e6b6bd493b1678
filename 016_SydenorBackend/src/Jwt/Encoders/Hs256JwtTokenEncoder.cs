/*
 * HMAC-SHA256 signer: the key object must be a byte array, which is cast directly, and a new HMAC
 * instance is created for every call.
 */
using System.Security.Cryptography;


namespace Sydenor.Backend.Jwt.Encoders
{
	public class Hs256JwtTokenEncoder : BaseJwtTokenEncoder
	{
		public Hs256JwtTokenEncoder() : base("HMACSHA256", "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256")
		{ }

		public override byte[] Encode(object key, byte[] value)
		{
			using (var sha = new HMACSHA256((byte[]) key))
			{
				return sha.ComputeHash(value);
			}
		}
	}
}
