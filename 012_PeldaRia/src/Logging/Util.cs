/*
 * Combines a list of objects into one nullable int hash, the key for once-only logging; stack
 * traces hash by their frame text and nested object arrays recurse.
 */
using System.Diagnostics;
using System.Linq;

namespace PeldaRia.Logging
{
    public static class Util
    {
        public static int? CountHash(params object[] objects)
        {
            // Null entries are dropped; a null or all-null list yields null.
            var args = objects?.Where(o => o != null).ToArray();
            if (args == null || args.Length == 0)
                return null;
            
            int hash = 0;
            foreach (var obj in args)
            {
                // Example with element hashes 2 then 5: 0*377^2 gives 2, then 2*377^5 is 754^5,
                // giving 759; the multiply wraps on overflow in an unchecked context.
                var objHash = CountObjectHash(obj);
                if (objHash != null)
                    hash = hash * 377 ^ objHash.Value;
            }

            // A combined value of zero is reported as null, the same as having no hash.
            return hash == 0 ? (int?)null : hash;
        }
        
        private static int? CountObjectHash(object o)
        {
            switch (o)
            {
                case StackTrace stackTrace:
                    return CountStackTraceHash(stackTrace);
                case object[] arr:
                    return CountHash(arr);
                default:
                    return o.GetHashCode();
            }
        }

        private static int? CountStackTraceHash(StackTrace stackTrace)
        {
            var frames = stackTrace?.GetFrames();
            if (frames == null)
                return null;

            // Each frame's text goes into a string array, which CountHash then hashes element by
            // element.
            var frameStrings = frames.Select((frame) => frame.ToString()).ToArray();
            return CountObjectHash(frameStrings);
        }
    }
}
