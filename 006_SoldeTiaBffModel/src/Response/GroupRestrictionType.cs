/*
 * Group restriction kinds: None is 0, Invitational 1, ApprovalOnly 2.
 */
namespace SoldeTia.Bff.Model.Response
{
    public enum GroupRestrictionType
    {
        None = 0,
        Invitational = 1,
        ApprovalOnly = 2
    }
}
