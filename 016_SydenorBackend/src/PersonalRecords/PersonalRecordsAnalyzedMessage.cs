/*
 * Published after an activity was checked for new personal records, with its local id and the
 * achieved records; a null list becomes empty, so Records is never null.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.PersonalRecords.Model;

namespace Sydenor.Backend.PersonalRecords
{
    public class PersonalRecordsAnalyzedMessage
    {
        public Guid ActivityLocalId { get; }

        public IReadOnlyList<PersonalRecordItem> Records { get; }

        public PersonalRecordsAnalyzedMessage(Guid activityLocalId, IReadOnlyList<PersonalRecordItem> records)
        {
            ActivityLocalId = activityLocalId;
            Records = records ?? Array.Empty<PersonalRecordItem>();
        }
    }
}
