// Stand-in for Unity.Collections.NativeArrayOptions (the engine): whether a new native array's
// memory is cleared. The stand-in's arrays are managed, so they always start cleared.
namespace Unity.Collections
{
    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }
}
