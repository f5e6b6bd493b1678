using System;

namespace PeldaRia.Utils
{
    public static class WeakEventExtension
    {
        /// <summary>
        /// Raises the event with the arguments of its delegate type; a null event (nobody ever
        /// subscribed) raises nothing.
        /// </summary>
        public static void SafeInvoke<T>(this WeakEvent<T> weakEvent, params object[] args) where T : Delegate
        {
            weakEvent?.Call(args);
        }
    }
}
