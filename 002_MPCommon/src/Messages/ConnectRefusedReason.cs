/*
 * Server refusal reasons; the route handler maps each one to a disconnect reason.
 */
namespace MPCommon.Messages
{
    public enum ConnectRefusedReason : int
    {
        OldClient = 1,

        RiderAlreadyConnected = 2,

        Redirect = 3,

        Banned = 4,

        ClientInvalidTime = 5
    }
}
