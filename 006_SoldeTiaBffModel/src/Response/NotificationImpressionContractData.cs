/*
 * Notification impression: None, 0 and the default, then Positive 1 and Negative 2.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum NotificationImpressionContractData
    {
        None = 0,
        Positive,
        Negative
    }
}
