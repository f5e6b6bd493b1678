/*
 * Converts SignalR hub payloads to and from JSON with Newtonsoft.Json for BestHTTP. Outgoing
 * values become UTF-8 bytes in a pooled buffer that ends with a terminator byte, and incoming
 * segments are deserialized straight from their bytes. ConvertTo changes an object's type by
 * serializing it and reading the JSON back as the requested type.
 */
using System;
using System.IO;
using System.Text;
using BestHTTP.PlatformSupport.Memory;
using BestHTTP.SignalRCore;
using Newtonsoft.Json;

namespace Sydenor.Backend.Network.SignalR.SignalRProvider
{
    /// <inheritdoc /> 
    public sealed class SignalRBestHttpJsonEncoder : IEncoder
    {
        /// <inheritdoc /> 
        public object ConvertTo(Type toType, object obj)
        {
            var objToType = JsonConvert.SerializeObject(obj);
            var convertedValue = JsonConvert.DeserializeObject(objToType, toType);

            return convertedValue;
        }

        /// <inheritdoc /> 
        public T DecodeAs<T>(BufferSegment buffer)
        {
            using var stringReader = new StreamReader(new MemoryStream(buffer.Data, buffer.Offset, buffer.Count));
            using var jsonReader = new JsonTextReader(stringReader);
            
            var serializer = new JsonSerializer();
            var converted = serializer.Deserialize<T>(jsonReader);
            return converted;
        }

        /// <inheritdoc /> 
        public BufferSegment Encode<T>(T value)
        {
            var written = JsonConvert.SerializeObject(value);
                
            var newBufferSize = Encoding.UTF8.GetByteCount(written);

            // One extra byte holds the value 30, the record separator that ends each message in
            // SignalR's JSON protocol; the segment's count, not the array length, marks where the
            // message ends.
            var buffer = BufferPool.Get(newBufferSize + 1, true);
            Encoding.UTF8.GetBytes(written, 0, written.Length, buffer, 0);
            buffer[newBufferSize] = 30;

            return new BufferSegment(buffer, 0, newBufferSize + 1);
        }
    }
}
