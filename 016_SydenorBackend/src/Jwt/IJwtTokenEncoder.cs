/*
 * A named signing algorithm with an id: it signs bytes or a string with a key, and checks raw data
 * against signed data.
 */
#nullable enable
namespace Sydenor.Backend.Jwt
{
    public interface IJwtTokenEncoder
    {
        string Name { get; }
        
        string EncoderAlgorithmId { get; }
        
        byte[] Encode(object? key, byte[] value);
        
        byte[] Encode(object? key, string value);
        
        bool Verify(object? key, byte[] rawData, byte[] signedData);
    }
}
