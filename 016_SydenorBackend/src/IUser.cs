/*
 * Declares per-user container contracts. IUserContainer is configured with a user profile and
 * feature-flag manager, registers handlers with a Caliburn.Micro SimpleContainer, resolves through
 * Get<T>, and inherits mandatory data loading. Both loader interfaces pair an async init with a
 * readiness flag.
 */
namespace Sydenor.Backend
{
    using Sydenor.Backend.FeatureFlags;
    using Sydenor.Backend.User.Model;
    using System.Threading;
    using System.Threading.Tasks;
    using Caliburn.Micro;

    public interface IUserContainer : IUserMandatoryDataLoader
    {
        bool IsConfigured { get; }
        void AddHandlers(SimpleContainer container);
        void Configure(IUserProfile user, IFeatureFlagManager featureFlagManager);
        void Init();
        T Get<T>();
        void LogoutAll();
        void RemoveAll();
    }

    public interface IUserDataLoader
    {
        Task DataInit(CancellationToken ct);

        bool WaitForDataInit { get; }
    }

    public interface IUserMandatoryDataLoader
    {
        Task<bool> MandatoryDataInit(CancellationToken ct);

        bool MandatoryDataReady { get; }
    }
}
