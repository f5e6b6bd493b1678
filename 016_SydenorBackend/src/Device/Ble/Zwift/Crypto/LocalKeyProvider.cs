using System;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Sydenor.Backend.Device.Ble.Zwift.Crypto
{
    /// <summary>
    /// A fresh P-256 (secp256r1) key pair for this session. The public key goes to the device as
    /// 64 bytes, X then Y (the uncompressed point without its 0x04 prefix), the same form the device
    /// sends its own key in.
    /// </summary>
    public class LocalKeyProvider : ILocalKeyProvider
    {
        public const int PublicKeyLength = 64;

        internal static readonly ECDomainParameters Domain = CreateDomain();

        private readonly ECPublicKeyParameters publicKey;
        private readonly ECPrivateKeyParameters privateKey;

        public LocalKeyProvider()
        {
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(Domain, new SecureRandom()));
            var pair = generator.GenerateKeyPair();
            publicKey = (ECPublicKeyParameters)pair.Public;
            privateKey = (ECPrivateKeyParameters)pair.Private;
        }

        public byte[] GetPublicKeyBytes()
        {
            var encoded = publicKey.Q.GetEncoded(false);
            var bytes = new byte[PublicKeyLength];
            Array.Copy(encoded, 1, bytes, 0, PublicKeyLength);
            return bytes;
        }

        public ECPublicKeyParameters GetPublicKey() => publicKey;

        public ECPrivateKeyParameters GetPrivateKey() => privateKey;

        /// <summary>
        /// The device's 64-byte key as a point on the same curve; throws if it is not on it.
        /// </summary>
        internal static ECPublicKeyParameters PublicKeyFromBytes(byte[] keyBytes)
        {
            if (keyBytes == null || keyBytes.Length != PublicKeyLength)
            {
                throw new ArgumentException($"A public key is {PublicKeyLength} bytes", nameof(keyBytes));
            }

            var encoded = new byte[PublicKeyLength + 1];
            encoded[0] = 0x04;
            Array.Copy(keyBytes, 0, encoded, 1, PublicKeyLength);
            return new ECPublicKeyParameters(Domain.Curve.DecodePoint(encoded), Domain);
        }

        private static ECDomainParameters CreateDomain()
        {
            var curve = ECNamedCurveTable.GetByName("secp256r1");
            return new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H, curve.GetSeed());
        }
    }
}
