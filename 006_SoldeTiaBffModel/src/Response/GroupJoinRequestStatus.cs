/*
 * Join request statuses: Pending is 0 and the default, then 1 to 3.
 */
namespace SoldeTia.Bff.Model.Response
{
    public enum GroupJoinRequestStatus
    {
        Pending = 0,
        Approved = 1,
        Cancelled = 2,
        Declined = 3
    }
}
