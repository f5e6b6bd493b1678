/*
 * Base for JWT signature algorithms. Subclasses supply Encode over bytes, and string input is
 * UTF-8 encoded first. By default Verify recomputes the signature and compares it byte by byte,
 * which suits deterministic algorithms such as HMAC.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;


namespace Sydenor.Backend.Jwt.Encoders
{
	public abstract class BaseJwtTokenEncoder : IJwtTokenEncoder
	{
		public string Name { get; }
		public string EncoderAlgorithmId { get; }

		public BaseJwtTokenEncoder(string name, string algorithmId)
		{
			Name = name;
			EncoderAlgorithmId = algorithmId;
		}

		public abstract byte[] Encode(object key, byte[] value);

		public byte[] Encode(object key, string value)
		{
			return Encode(key, Encoding.UTF8.GetBytes(value));
		}

		public virtual bool Verify(object key, byte[] rawData, byte[] signedData)
		{
			var encoded = Encode(key, rawData);
			return signedData.SequenceEqual(encoded);
		}

	}
}
