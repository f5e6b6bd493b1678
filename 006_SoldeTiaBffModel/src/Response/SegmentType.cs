/*
 * Segment kinds: None is 0, then Power through Cadence take 1 to 5.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum SegmentType
    {
        None = 0,
        Power = 1,
        PowerWeight = 2,
        Ftp = 3,
        Slope = 4,
        Cadence = 5
    }
}
