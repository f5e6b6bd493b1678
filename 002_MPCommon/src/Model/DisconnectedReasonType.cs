/*
 * Why a connection ended, with None as zero. The route handler uses ByNetwork for failures without
 * a specific cause and maps server refusals to the matching ServerRefused, Banned or Redirect
 * value.
 */
namespace MPCommon.Model
{
    public enum DisconnectedReasonType
    {
        None = 0,

        ByClient = 1,

        ByNetwork = 2,

        ServerRefusedOldClient = 3,

        ServerRefusedRiderAlreadyConnected = 4,

        Banned = 5,

        Redirect = 6,

        ConnectionRejected = 7,

        ServerRefusedInvalidClientTime = 8,

        // The names the UI uses for the same reasons.
        Logout = ByClient,
        Network = ByNetwork,
        ClientAppVersionIsTooOld = ServerRefusedOldClient,
        DuplicatedConnection = ServerRefusedRiderAlreadyConnected,
        TimeDesync = ServerRefusedInvalidClientTime
    }
}
