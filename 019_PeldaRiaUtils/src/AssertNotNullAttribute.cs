using System;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Marks a field that must be set before the object is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AssertNotNullAttribute : Attribute
    {
    }
}
