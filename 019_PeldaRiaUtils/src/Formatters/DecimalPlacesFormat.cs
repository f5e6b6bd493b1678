/*
 * Names two ways of showing decimal places: fixed or floating.
 */
using System;

namespace PeldaRia.Utils.Formatters
{
    [Serializable]
    public enum DecimalPlacesFormat
    {
        Fixed,
        Floating
    }
}
