namespace Sydenor.Backend.PersonalRecords.Model
{
    /// <summary>
    /// Days30 limits a record to the last 30 days.
    /// </summary>
    public enum PersonalRecordPeriod
    {
        AllTime,
        Days30,
        // Other names of the periods above.
        Perpetually = AllTime,
        LastMonth = Days30,
        Last30Days = Days30
    }
}
