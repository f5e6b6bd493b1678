/*
 * Styles a group system message: Default 0, Success 1, Highlight 2.
 */
using System.Security.Cryptography.X509Certificates;

namespace SoldeTia.Bff.Model.Response
{
    public enum GroupSystemMessageVariant
    {
        Default = 0,
        Success = 1,
        Highlight = 2
    }
}
