/*
 * Declares two subscription lookups. The device check returns a bool, and the user side pairs a
 * UserSubscription property with an async getter whose forceFresh flag defaults to false.
 */
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.User.Subscription.Model;

namespace Sydenor.Backend.User.Subscription {
    public interface IDeviceSubscriptionManager {

        Task<bool> GetDeviceAllowedAsync(CancellationToken cancellationToken = default);
    }
    
    public interface IUserSubscriptionManager {

        UserSubscription UserSubscription { get; }
        
        Task<UserSubscription> GetUserSubscriptionAsync(bool forceFresh = false);
    }
}
