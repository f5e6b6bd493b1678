using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using Sydenor.Backend.UserStatus.Model;

namespace Sydenor.Backend.UserStatus
{
    /// <summary>
    /// Tells the backend what the rider is doing: the activity entered at the start of a ride and
    /// the plain online status after it.
    /// </summary>
    public class UserStatusManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffUserClient userClient;

        public UserStatusManager(IBffUserClient userClient)
        {
            this.userClient = userClient;
        }

        public Task EnterActivityAsync(UserStatusType status, string entityId, CancellationToken ct = default)
        {
            Log.Info("Entering activity {Status} ({EntityId})", status, entityId);
            return userClient.SendUserStatusChangedAsync(
                new UserStatusChangedRequestBody { Status = WireName(status), EntityId = entityId },
                ct);
        }

        public Task ExitActivityAsync(CancellationToken ct = default)
        {
            return EnterActivityAsync(UserStatusType.OffRide, null, ct);
        }

        // The [EnumMember] value of the status ("RIDE" for Ride and its other names), else its name.
        private static string WireName(UserStatusType status)
        {
            foreach (var field in typeof(UserStatusType).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if ((UserStatusType)field.GetValue(null) == status && field.GetCustomAttribute<EnumMemberAttribute>() is { } member)
                {
                    return member.Value;
                }
            }

            return status.ToString();
        }
    }
}
