// Stand-in for Unity.Services.Core.ServicesInitializationState (Unity Gaming Services core).
namespace Unity.Services.Core
{
    public enum ServicesInitializationState
    {
        Uninitialized,
        Initializing,
        Initialized,
    }
}
