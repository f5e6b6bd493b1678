// Stand-in for BestHTTP.SignalRCore.IEncoder (BestHTTP): turns values into a protocol's bytes
// and back, and converts a decoded value into the type a handler takes.
using System;
using BestHTTP.PlatformSupport.Memory;

namespace BestHTTP.SignalRCore
{
    public interface IEncoder
    {
        BufferSegment Encode<T>(T value);

        T DecodeAs<T>(BufferSegment buffer);

        object ConvertTo(Type toType, object obj);
    }
}
