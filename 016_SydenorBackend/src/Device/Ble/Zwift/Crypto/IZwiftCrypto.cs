/*
 * Contracts for session encryption and the local key pair. Initialise receives the device's public
 * key bytes, and Decrypt takes a counter array separately from the payload. The key provider
 * exposes the local elliptic-curve keys both as raw public bytes and as BouncyCastle parameters.
 */
using JetBrains.Annotations;
using Org.BouncyCastle.Crypto.Parameters;

namespace Sydenor.Backend.Device.Ble.Zwift.Crypto
{
    [PublicAPI]
    public interface IZwiftCrypto
    {
        void Initialise(byte[] devicePublicKeyBytes);
        byte[] Encrypt(byte[] data);
        byte[] Decrypt(byte[] counterArray, byte[] payload);
    }
    
    [PublicAPI]
    public interface ILocalKeyProvider
    {
        byte[] GetPublicKeyBytes();
        ECPublicKeyParameters GetPublicKey();
        ECPrivateKeyParameters GetPrivateKey();
    }    
}
