/*
 * Combines two parameter objects into one. Its bytes are the first parameter's ByteData followed
 * by the second's, and Deconstruct splits it back into its two typed parts.
 */
using System.Linq;

namespace Sydenor.Backend.Device
{
    public class ComposedParams<T1, T2> : BaseParams
        where T1 : BaseParams
        where T2 : BaseParams
    {
        public T1 Param1 { get; }
        public T2 Param2 { get; }

        public ComposedParams(T1 param1, T2 param2)
        {
            Param1 = param1;
            Param2 = param2;
        }

        public void Deconstruct(out T1 param1, out T2 param2)
        {
            param1 = Param1;
            param2 = Param2;
        }

        protected override byte[] GenerateBytes()
        {
            // Example: a 2-byte Param1 and a 1-byte Param2 give 3 bytes. BaseParams caches this
            // array on the first ByteData read.
            return Param1.ByteData.Concat(Param2.ByteData).ToArray();
        }
    }
}
