// Stand-in for Unity.Services.Core.UnityServices (Unity Gaming Services core): initialization of
// the services in this process. Nothing is contacted; the services themselves (sign-in, remote
// config) are not available in this build (see AuthenticationService, RemoteConfigService).
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static ServicesInitializationState State { get; private set; } = ServicesInitializationState.Uninitialized;

        public static Task InitializeAsync(InitializationOptions options)
        {
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }
}
