/*
 * Turns one stored personal record entry into a display item by mapping its root id to a record
 * type and its day count to a period. Both mappings are strict: an unknown root id or day count
 * throws ArgumentException. An entry without an achieved record throws the same exception, which
 * the manager catches before dropping the entry.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.PersonalRecords.Model.DataContainer;

namespace Sydenor.Backend.PersonalRecords.Model
{
    public class PersonalRecordItem
    {
        public PersonalRecordType Type { get; set; }
        
        public string RootName { get; }
        
        public Uri IconUri { get; }
        
        public double Value { get; }
        
        public PersonalRecordPeriod Period { get; }

        public PersonalRecordItem(PersonalRecordData container)
        {
            if (container?.Record == null)
            {
                throw new ArgumentException("Couldn't create PersonalRecordItem object, data object contains no record!");
            }

            Type = PersonalRecordTypeExtension.Parse(container.RootId);
            RootName = container.RootName;
            // An invalid or relative icon URL is not an error; IconUri then stays null.
            if (Uri.TryCreate(container.IconUrl, UriKind.Absolute, out Uri iconUrl))
            {
                IconUri = iconUrl;
            }
            Value = container.Record.Value;
            Period = PersonalRecordPeriodExtension.Parse(container.TimeRangeDays);
        }
    }
    
    public static class PersonalRecordPeriodExtension
    {
        public static PersonalRecordPeriod Parse(int durationInDays)
        {
            switch (durationInDays)
            {
                // -1 marks the all time period; every count other than -1 and 30 throws, e.g. 7 or
                // 365.
                case -1:
                    return PersonalRecordPeriod.AllTime;
                case 30:
                    return PersonalRecordPeriod.Days30;
                default:
                    throw new ArgumentException($"Couldn't parse personal record period from duration of {durationInDays} days");
            }
        }
    }
    
    public static class PersonalRecordTypeExtension
    {
        public static PersonalRecordType Parse(string rootId)
        {
            // Matching is exact and case-sensitive, so "Longest-Ride" or a null root id reaches
            // the throwing discard arm.
            return rootId switch
            {
                "longest-ride"   => PersonalRecordType.LongestRide,
                "biggest-climb"  => PersonalRecordType.BiggestClimb,
                "most-energy"    => PersonalRecordType.MostEnergy,
                "new-ftp"        => PersonalRecordType.NewFtp,
                "1-minute-pp"    => PersonalRecordType.PeakPower1Min,
                "5-minutes-pp"   => PersonalRecordType.PeakPower5Min,
                "20-minutes-pp"  => PersonalRecordType.PeakPower20Min,
                _ => throw new ArgumentException($"Couldn't parse personal record rootId to record type {rootId}")
            };
        }
    }
}
