/*
 * Lets native code call methods on two Unity components, a tile excluder and a tile map service
 * raster overlay, and read or write their properties. Each entry point receives objects as IntPtr
 * handles and resolves them with ObjectHandleUtility.GetObjectFromHandle. It casts each one to the
 * expected managed type, makes a single call, and wraps any reference result back into a handle
 * with CreateHandle. Booleans cross the boundary as bytes, 1 for true and 0 for false. Exceptions
 * are caught and turned into a handle written through the reinteropException pointer, and the
 * method then returns zero or default, so a caller must check that slot before trusting a result;
 * only the NativeImplementation getter works without a catch or an error slot.
 */
namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// The MonoPInvokeCallback attribute, with the delegate type it names, lets an
        /// ahead-of-time build produce a native-callable entry for this static method, so the
        /// parameter list here must stay in step with that delegate type.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileExcluder_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // thiz is cast to BelsadexTileExcluder and then up to Component inside the try, so a
            // handle to an object of another type raises InvalidCastException, which lands in the
            // catch below instead of crossing into native code.
            try
            {
                // The component lookup is typed to BelsadexPrimitiveFeatures, whatever the native
                // name suggests. When no such component exists, GetComponent gives null, and that
                // null is what gets wrapped.
                return ObjectHandleUtility.CreateHandle((((UnityEngine.Component)((BelsadexForUnity.BelsadexTileExcluder)(ObjectHandleUtility.GetObjectFromHandle(thiz)))).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>()));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // IntPtr.Zero comes back with the exception handle, so the caller tells a failure
                // from a result by whether the exception slot was written, not by this value
                // alone.
                return System.IntPtr.Zero;
            }
        }
        /// <summary>
        /// The handle is first downcast to BelsadexTileExcluder, so a handle to some other
        /// UnityEngine.Object fails here with InvalidCastException even though GetInstanceID itself
        /// is defined on the base class.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe int BelsadexForUnity_BelsadexTileExcluder_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ((UnityEngine.Object)((BelsadexForUnity.BelsadexTileExcluder)(ObjectHandleUtility.GetObjectFromHandle(thiz)))).GetInstanceID();
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // 0 is returned on failure, and the caller can't tell it from a real id by its
                // value, so the written exception slot is the only failure signal.
                return 0;
            }
        }
        /// <summary>
        /// Both handles are cast only to UnityEngine.Object and never to the excluder type, so any
        /// two Unity objects can be compared through this callback.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileExcluder_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                // Unity's overloaded == operator is used, under which a destroyed object compares
                // equal to null. For example, if x names a live component and y names the same
                // one, the result is 1. If x names a destroyed component and y resolves to null,
                // the result is also 1.
                return (((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // default here is byte 0, which reads as "not equal", so a failed comparison looks
                // like an ordinary answer unless the exception slot is checked.
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileExcluder_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                // Unity defines != as the negation of its ==, so for any pair that doesn't throw,
                // this callback and the equality callback above return opposite bytes.
                return (((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // On failure 0 is returned, which here reads as "equal", the opposite of what the
                // same value means from the equality callback.
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_CallRemoveFromTileset_SrfNoP9IJM__ZwyysR9yJTQType))]
        private static unsafe void BelsadexForUnity_BelsadexTileExcluder_CallRemoveFromTileset_SrfNoP9IJM__ZwyysR9yJTQ(System.IntPtr thiz, System.IntPtr tileset, System.IntPtr* reinteropException)
        {
            // Both handles are resolved and cast before RemoveFromTileset runs. A tileset handle
            // that isn't a Belsadex3DTileset therefore throws before the call, so the method is
            // never entered.
            try
            {
                ((BelsadexForUnity.BelsadexTileExcluder)(ObjectHandleUtility.GetObjectFromHandle(thiz))).RemoveFromTileset(((BelsadexForUnity.Belsadex3DTileset)(ObjectHandleUtility.GetObjectFromHandle(tileset))));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // A void callback returns nothing either way, so the exception slot is the only
                // sign of whether RemoveFromTileset threw.
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_CallShouldExclude_UETWPhv0ANQLUqKbOQlZcwType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileExcluder_CallShouldExclude_UETWPhv0ANQLUqKbOQlZcw(System.IntPtr thiz, System.IntPtr tile, System.IntPtr* reinteropException)
        {
            // The tile handle must resolve to a Belsadex3DTile. The managed bool from
            // ShouldExclude becomes 1 for exclude and 0 for keep, and the question is asked for
            // one tile per call.
            try
            {
                return (((BelsadexForUnity.BelsadexTileExcluder)(ObjectHandleUtility.GetObjectFromHandle(thiz))).ShouldExclude(((BelsadexForUnity.Belsadex3DTile)(ObjectHandleUtility.GetObjectFromHandle(tile))))) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // On failure 0 is returned, which reads as "keep the tile". A throwing
                // ShouldExclude therefore leaves the tile included unless the caller inspects the
                // exception slot.
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileExcluder_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException)
        {
            // routine must resolve to a System.Collections.IEnumerator. The Coroutine that
            // StartCoroutine returns is wrapped by CreateHandle, so native code gets a handle it
            // can pass back later rather than the object itself.
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexTileExcluder)(ObjectHandleUtility.GetObjectFromHandle(thiz))).StartCoroutine(((System.Collections.IEnumerator)(ObjectHandleUtility.GetObjectFromHandle(routine)))));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_get_enabledType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileExcluder_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // The object is cast to the excluder type and then to UnityEngine.Behaviour, whose
            // enabled flag is read: true maps to 1 and false to 0.
            try
            {
                return (((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_get_gameObjectType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileExcluder_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // The component's GameObject, read through the Component base class, is returned as a
            // handle from CreateHandle.
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags BelsadexForUnity_BelsadexTileExcluder_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // HideFlags is returned as the enum itself and crosses the boundary in its underlying
            // integer form, with combined bit flags kept as stored. On failure, default is 0,
            // which is HideFlags.None.
            try
            {
                return ((UnityEngine.Object)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_get_nameType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileExcluder_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // The managed name string is returned as a handle from CreateHandle rather than as
            // characters, so native code reaches the text through the same handle system.
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_get_transformType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileExcluder_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // Like gameObject, the Transform is read through the Component base class and handed
            // back as a handle.
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_set_enabledType))]
        private static unsafe void BelsadexForUnity_BelsadexTileExcluder_Property_set_enabled(System.IntPtr thiz, byte value, System.IntPtr* reinteropException)
        {
            // Any nonzero byte counts as true: 1, 2 or 255 all enable the component, and only 0
            // disables it.
            try
            {
                ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = (value != 0) ? true : false;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_set_hideFlagsType))]
        private static unsafe void BelsadexForUnity_BelsadexTileExcluder_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
        {
            // The value is stored as it arrives. C# enums accept any value of their underlying
            // type, so combined or undefined bit patterns pass through unchanged.
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_Property_set_nameType))]
        private static unsafe void BelsadexForUnity_BelsadexTileExcluder_Property_set_name(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            // The receiver is evaluated first and then the value handle is cast to string. A
            // handle to a non-string throws InvalidCastException before the assignment, so the
            // name is left unchanged.
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = ((string)(ObjectHandleUtility.GetObjectFromHandle(value)));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // Unlike the excluder's RemoveFromTileset, this overlay's AddToTileset takes no
            // tileset argument; only the overlay handle crosses the boundary.
            try
            {
                ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).AddToTileset();
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // This also looks up BelsadexPrimitiveFeatures, not an overlay type.
                return ObjectHandleUtility.CreateHandle((((UnityEngine.Component)((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz)))).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>()));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // As with every other reference-returning callback in this class, IntPtr.Zero on
                // failure is only meaningful together with the written exception slot.
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // Same pattern as the excluder's GetInstanceID callback, but the downcast targets the
            // overlay type, so a handle to an excluder fails here.
            try
            {
                return ((UnityEngine.Object)((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz)))).GetInstanceID();
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                // This body is identical to the excluder's equality callback. Neither cast
                // mentions the overlay type, so the two callbacks give the same answer for any
                // pair of handles.
                return (((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(System.IntPtr x, System.IntPtr y, System.IntPtr* reinteropException)
        {
            try
            {
                // Also identical to the excluder's inequality callback, with the same rule that a
                // failure returns 0, which reads as "equal".
                return (((UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x)) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y)) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            // RemoveFromTileset is called with no arguments, the counterpart of the argument-free
            // AddToTileset above.
            try
            {
                ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).RemoveFromTileset();
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(System.IntPtr thiz, System.IntPtr routine, System.IntPtr* reinteropException)
        {
            try
            {
                // routine must resolve to an IEnumerator, and the Coroutine it produces is
                // returned as a handle, exactly as in the excluder's version.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).StartCoroutine(((System.Collections.IEnumerator)(ObjectHandleUtility.GetObjectFromHandle(routine)))));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_enabledType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_enabled(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The enabled flag is read through UnityEngine.Behaviour after the cast to the
                // overlay type, then mapped to 1 or 0.
                return (((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_gameObjectType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_gameObject(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_hideFlags(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // On failure the enum default is 0, HideFlags.None, which is indistinguishable
                // from an object that really has no flags set.
                return ((UnityEngine.Object)(BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_materialKeyType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_materialKey(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // materialKey is read directly from the overlay type, not a Unity base class, and
                // the string is returned as a handle.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).materialKey);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumLevelType))]
        private static unsafe int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumLevel(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // Numeric properties like this one are returned by value with no handle. On
                // failure default gives 0, a plausible level, so the exception slot must be
                // checked.
                return ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumLevel;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
        private static unsafe float BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumScreenSpaceError(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The float travels by value. On failure 0.0f is returned, which again looks like
                // a real setting.
                return ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumScreenSpaceError;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
        private static unsafe int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumSimultaneousTileLoads(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // Returned by value as an int, with 0 on failure.
                return ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumSimultaneousTileLoads;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumTextureSizeType))]
        private static unsafe int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_maximumTextureSize(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // Returned by value as an int, with 0 on failure, like the other integer getters
                // in this class.
                return ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumTextureSize;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_minimumLevelType))]
        private static unsafe int BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_minimumLevel(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // Returned by value. Together with maximumLevel it is read one property per
                // callback, so a native reader sees no single snapshot of both.
                return ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).minimumLevel;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_nameType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_name(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The overlay's name comes from UnityEngine.Object and is returned as a string
                // handle, like the excluder's name getter.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Object)(BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        /// <summary>
        /// Only this getter has no try/catch and no exception pointer, and it isn't marked unsafe.
        /// It hands native code a raw pointer rather than a handle made by CreateHandle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_NativeImplementationType))]
        private static System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_NativeImplementation(System.IntPtr thiz)
        {
            BelsadexForUnity.BelsadexTileMapServiceRasterOverlay _this = (BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz));
            // The static type derives from UnityEngine.Object, so this uses Unity's == null test,
            // which is true for a destroyed overlay as well as a null one. Either case yields
            // IntPtr.Zero.
            if (_this == null)
            {
              return System.IntPtr.Zero;
            }
            // The result is the raw value from NativeImplementation.DangerousGetHandle(), passed
            // through without CreateHandle, so native code receives the underlying pointer itself.
            return _this.NativeImplementation.DangerousGetHandle();
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_showCreditsOnScreenType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_showCreditsOnScreen(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The bool is mapped to 1 or 0. On failure, 0 reads as "credits hidden" unless the
                // exception slot is checked.
                return (((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).showCreditsOnScreen) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_specifyZoomLevelsType))]
        private static unsafe byte BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_specifyZoomLevels(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // Same bool-to-byte mapping. Here 0 on failure reads as "zoom levels not
                // specified".
                return (((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).specifyZoomLevels) ? (byte)1 : (byte)0;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_subTileCacheBytesType))]
        private static unsafe long BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_subTileCacheBytes(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The long travels as a 64-bit integer, so byte counts above 2,147,483,647 (2^31 -
                // 1) reach native code without truncation.
                return ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).subTileCacheBytes;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_transformType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_transform(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // The overlay's Transform, read through the Component base class, is returned as a
                // handle.
                return ObjectHandleUtility.CreateHandle(((UnityEngine.Component)(BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_urlType))]
        private static unsafe System.IntPtr BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_get_url(System.IntPtr thiz, System.IntPtr* reinteropException)
        {
            try
            {
                // url is read directly from the overlay type and returned as a string handle.
                // Native code resolves the text through the handle system rather than receiving
                // characters.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).url);
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return System.IntPtr.Zero;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_enabledType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_enabled(System.IntPtr thiz, byte value, System.IntPtr* reinteropException)
        {
            // Any nonzero byte enables the overlay; only 0 disables it. For example, value 7 sets
            // enabled to true.
            try
            {
                ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = (value != 0) ? true : false;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_hideFlagsType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_hideFlags(System.IntPtr thiz, UnityEngine.HideFlags value, System.IntPtr* reinteropException)
        {
            // The flags are stored unchanged, so any integer pattern the caller sends becomes the
            // object's hideFlags.
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_materialKeyType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_materialKey(System.IntPtr thiz, System.IntPtr value, System.IntPtr* reinteropException)
        {
            // The value handle must resolve to a string; any other type throws inside the try
            // before materialKey is assigned.
            try
            {
                ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).materialKey = ((string)(ObjectHandleUtility.GetObjectFromHandle(value)));
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumLevelType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumLevel(System.IntPtr thiz, int value, System.IntPtr* reinteropException)
        {
            // The int is stored with no range check in this callback. For example, -1 or a value
            // below minimumLevel reaches the property as sent.
            try
            {
                ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumLevel = value;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumScreenSpaceError(System.IntPtr thiz, float value, System.IntPtr* reinteropException)
        {
            // The float is passed straight to the property, so negative, zero or non-finite values
            // are not filtered here.
            try
            {
                ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumScreenSpaceError = value;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
        private static unsafe void BelsadexForUnity_BelsadexTileMapServiceRasterOverlay_Property_set_maximumSimultaneousTileLoads(System.IntPtr thiz, int value, System.IntPtr* reinteropException)
        {
            // The int is stored as sent. As with every setter in this class, a thrown exception is
            // reported only through the exception slot, since the callback returns nothing.
            try
            {
                ((BelsadexForUnity.BelsadexTileMapServiceRasterOverlay)(ObjectHandleUtility.GetObjectFromHandle(thiz))).maximumSimultaneousTileLoads = value;
            }
            catch (System.Exception exception)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return;
            }
        }
    }
}
