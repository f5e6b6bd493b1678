/*
 * Registers a value-changed handler on a Toggle that passes the new value to the callback, first
 * firing a named analytics event when a name is given. A null callback registers nothing, so no
 * analytics fire either.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Analytics;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    public static class ToggleExtensions
    {
        public static void Toggled( this Toggle me, Action<bool> callback, string analyticsName = null )
        {
            if ( callback == null )
                return; // no need to register a callback if we didn't get one
            me.RegisterValueChangedCallback( evt =>
            {
                if ( !string.IsNullOrEmpty( analyticsName ) )
                    me.FireAnalytics( evt.newValue, analyticsName );
                callback( evt.newValue );
            } );
        }
    }
}
