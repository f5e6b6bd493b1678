using System.Threading;

namespace PeldaRia.Utils.Threading
{
    /// <summary>
    /// A bool read and written atomically across threads. It is a struct, so a field of this type
    /// needs no construction and starts false; use it as a field, not a copy.
    /// </summary>
    public struct AtomicBool
    {
        private int value;

        public bool Value
        {
            get => Volatile.Read(ref value) != 0;
            set => Interlocked.Exchange(ref this.value, value ? 1 : 0);
        }

        /// <summary>
        /// Sets the new value and returns the one it replaced, in one atomic step.
        /// </summary>
        public bool GetAndSet(bool newValue)
        {
            return Interlocked.Exchange(ref value, newValue ? 1 : 0) != 0;
        }
    }
}
