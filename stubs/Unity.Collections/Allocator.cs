// Stand-in for Unity.Collections.Allocator (the engine): how long a native container's memory is
// meant to live. The stand-in's containers are managed arrays, so the kind is only kept.
namespace Unity.Collections
{
    public enum Allocator
    {
        Persistent
    }
}
