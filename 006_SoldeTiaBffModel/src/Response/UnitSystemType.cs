/*
 * Unit systems: Metric, 0 and so the default, or Imperial, 1.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum UnitSystemType
    {
        Metric = 0,
        Imperial = 1
    }
}
