/*
 * Route access levels, from Private at 0 to Public at 2.
 */
namespace SoldeTia.Bff.Model.Response
{
    public enum RouteAccessibility
    {
        Private = 0,
        Protected = 1,
        Public = 2
    }
}
