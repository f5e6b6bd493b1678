/*
 * Group roles: None is 0, then Owner, Admin and Member take 1 to 3.
 */
namespace SoldeTia.Bff.Model.Response
{
    public enum GroupUserRole
    {
        None = 0,
        Owner = 1,
        Admin = 2,
        Member = 3
    }
}
