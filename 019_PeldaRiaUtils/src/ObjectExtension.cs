using System;

namespace PeldaRia.Utils
{
    public static class ObjectExtension
    {
        /// <summary>
        /// The function's result for the value, so a value can be transformed inside an
        /// expression: <c>items?.Let(i => string.Join(",", i))</c>.
        /// </summary>
        public static TResult Let<T, TResult>(this T value, Func<T, TResult> function)
        {
            return function(value);
        }

        /// <summary>
        /// Destroys a Unity object: at once when immediate, otherwise at the end of the frame.
        /// </summary>
        public static void Destroy(this UnityEngine.Object obj, bool immediate)
        {
            if (immediate)
                UnityEngine.Object.DestroyImmediate(obj);
            else
                UnityEngine.Object.Destroy(obj);
        }
    }
}
