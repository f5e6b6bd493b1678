// Stand-in for AOT.MonoPInvokeCallbackAttribute (the engine's ahead-of-time compiler marker): tells
// the compiler which delegate type a static method is called back through from native code. The
// .NET runtime needs no such marker, so it only records the type.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
