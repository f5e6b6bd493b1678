/*
 * Lists sixteen numbered time display styles, marked serializable so a chosen style can be stored.
 */
using System;

namespace PeldaRia.Utils.Formatters
{
    [Serializable]
    public enum TimeFormat
    {
        Style1,
        Style2,
        Style3,
        Style4,
        Style5,
        Style6,
        Style7,
        Style8,
        Style9,
        Style10,
        Style11,
        Style12,
        Style13,
        Style14,
        Style15,
        Style16,
    }
}
