/*
 * Rider gender values, with Male as zero and Female as one.
 */
namespace MPCommon.Messages
{
    public enum RiderGender
    {
        Male,

        Female
    }
}
