/*
 * Names two numbered unit display styles, marked serializable.
 */
using System;

namespace PeldaRia.Utils.Formatters
{
    [Serializable]
    public enum UnitFormat
    {
        Style1,
        Style2,
    }
}
