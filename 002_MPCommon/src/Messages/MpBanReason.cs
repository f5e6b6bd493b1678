namespace MPCommon.Messages
{
    /// <summary>
    /// Ban reason flags
    /// </summary>
    public enum MpBanReason
    {
        NotBanned = 0b00,

        Banned = 0b01,
    }
}
