/*
 * Stores one typed data item for subclasses to format; key and icon pass to the base, so text
 * stays white.
 */
using UnityEngine;

namespace Sydenor.UI.Common.Formatting
{
    public abstract class ApiDataFormatter<T> : ApiBaseFormatter
    {
        protected ApiDataFormatter(T data, string localazyKey, string iconUrl = null) : base(localazyKey, iconUrl)
        {
            Data = data;
        }

        protected T Data { get; }
    }
}
