/*
 * Lets native code use one Unity component type, BelsadexGoogleMapTilesRasterOverlay, and one
 * matrix struct, BelsadexIntMat2x2, by calling static callbacks that pass objects as opaque IntPtr
 * handles. Each callback turns its handles back into managed objects with
 * ObjectHandleUtility.GetObjectFromHandle, casts them, and does one thing: an operator, a method
 * call, a property read or a property write. It then sends the result back: reference results are
 * wrapped with CreateHandle, bools travel as bytes, and enums, floats, ints, longs and structs
 * pass as plain values. In every callback that takes a reinteropException slot, an exception
 * thrown inside the try is wrapped in a handle and written to that slot, and a fixed fallback
 * value is returned. The callbacks keep no state of their own, so they can be called in any order;
 * they only share whatever ObjectHandleUtility holds.
 */
using System;
using Reinterop;
namespace Reinterop
{
    internal unsafe partial class ReinteropInitializer
    {
        /// <summary>
        /// The attribute names the delegate type this static method must match, so that
        /// ahead-of-time builds can expose it to native code as a function pointer. Renaming the
        /// method or changing its parameters means the named delegate type must change with it.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            // The try block keeps managed exceptions from unwinding into the native caller.
            // Instead they are reported through the reinteropException out-slot, which the caller
            // has to check after every call.
            try
            {
                // Both handles are cast to UnityEngine.Object so that Unity's == operator is
                // chosen rather than plain reference equality. Under that operator, a destroyed
                // object compares equal to null. For example, two handles to the same live
                // component give 1, and two handles to different components give 0.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A failure here returns 0, which is the same as "not equal". The native side
                // therefore has to read the exception slot before trusting the byte.
                return (byte)0;
            }
        }
        /// <summary>
        /// This mirrors the equality callback, with the same handle resolution and the same error
        /// path.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                // The same cast to UnityEngine.Object is used, so this result stays the opposite
                // of the equality callback. For any pair of handles that resolve without error,
                // exactly one of the two callbacks returns 1.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // The fallback 0 means "equal" to a caller that ignores the exception slot. So a
                // failed inequality test looks the opposite of a failed equality test.
                return (byte)0;
            }
        }
        /// <summary>
        /// This forwards a parameterless void call. With no return value, the exception slot is the
        /// only way the native side can learn that the call failed.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            // If thiz resolves to an object of another type, the cast throws InvalidCastException.
            // That exception is caught below and reported through the slot.
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).RemoveFromTileset();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Runs a managed IEnumerator as a coroutine on the overlay component. Both the component
        /// and the routine arrive as handles.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
        {
            try
            {
                // The two handles are resolved and cast, StartCoroutine is called on the
                // component, and the object it returns is wrapped in a new handle for the caller.
                // If either cast fails, StartCoroutine is never reached.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A zero handle is the fallback result, so the native side should check the
                // exception slot before using a zero return.
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// String properties are returned as handles, not as character data. The native side has to
        /// resolve the handle to read the text.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_apiKeyType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_apiKey(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // CreateHandle is called on each read, so each call hands the caller a handle
                // produced by that call.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).apiKey);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// Bool properties cross the boundary as a byte, because the delegate signature uses byte.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_enabledType))]
        private static byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The ternary maps true to 1 and false to 0. For example, an enabled component
                // yields 1.
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // Here 0 serves as both "disabled" and "failed", and only the exception slot tells
                // them apart.
                return (byte)0;
            }
        }
        /// <summary>
        /// Returns the component's gameObject wrapped in a handle, in the same way the other object
        /// getters do.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_gameObjectType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// The enum is returned directly by value. The native declaration must use the same
        /// underlying integer type as UnityEngine.HideFlags.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_hideFlagsType))]
        private static UnityEngine.HideFlags BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // No conversion is applied, so the flag bits read by the native side are exactly
                // the bits stored on the component.
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // HideFlags.None is the fallback value on failure, and it is also a valid, common
                // setting.
                return UnityEngine.HideFlags.None;
            }
        }
        /// <summary>
        /// Same byte encoding as the enabled getter: 1 when highDpi is true, 0 otherwise.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_highDpiType))]
        private static byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_highDpi(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).highDpi ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (byte)0;
            }
        }
        /// <summary>
        /// Returns the language string as a handle. It pairs with the language setter, which
        /// expects a handle that resolves to a string.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_languageType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_language(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).language);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// The list object is wrapped in a handle. The matching setter casts its argument to
        /// List&lt;BelsadexForUnity.GoogleMapTilesLayerType&gt;, so a handle obtained here can be
        /// passed back to it.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_layerTypesType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_layerTypes(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).layerTypes);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// The GoogleMapTilesMapType value is returned by value, with no handle involved.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_mapTypeType))]
        private static BelsadexForUnity.GoogleMapTilesMapType BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_mapType(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).mapType;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // Satellite is returned on failure. It is a real member of the enum, so without
                // the exception slot a failed read cannot be told apart from a genuine Satellite
                // setting.
                return BelsadexForUnity.GoogleMapTilesMapType.Satellite;
            }
        }
        /// <summary>
        /// Like the other string getters, this wraps materialKey in a handle created on this call.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_materialKeyType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_materialKey(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// The float is returned unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
        private static float BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumScreenSpaceError(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A failed read returns 0.0f. The exception slot distinguishes this from a stored
                // value of zero.
                return (float)0;
            }
        }
        /// <summary>
        /// The int is passed as a 32-bit value, so the native signature must use a 32-bit integer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
        private static int BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumSimultaneousTileLoads(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (int)0;
            }
        }
        /// <summary>
        /// This follows the same pattern as maximumSimultaneousTileLoads: a plain int result with 0
        /// as the failure fallback.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumTextureSizeType))]
        private static int BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_maximumTextureSize(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (int)0;
            }
        }
        /// <summary>
        /// Returns the name string as a handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_nameType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// Unlike its neighbours, this callback takes no exception slot and has no try block. It
        /// returns the pointer held by NativeImplementation rather than a handle from CreateHandle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_NativeImplementationType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_NativeImplementation(IntPtr thiz)
        {
            BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay _thiz = (BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // For a UnityEngine.Object type this == uses Unity's overloaded operator, so a
            // destroyed component also takes this branch. A handle that resolves to null yields
            // IntPtr.Zero.
            if (_thiz == null)
            {
                // IntPtr.Zero tells the native side that no object is available.
                return IntPtr.Zero;
            }
            // DangerousGetHandle returns the raw pointer value stored in NativeImplementation. No
            // new handle is created, so nothing extra needs releasing through ObjectHandleUtility.
            return _thiz.NativeImplementation.DangerousGetHandle();
        }
        /// <summary>
        /// Same byte convention for the overlay flag: 1 for true, 0 for false or failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_overlayType))]
        private static byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_overlay(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).overlay ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (byte)0;
            }
        }
        /// <summary>
        /// Returns the region string as a handle, which pairs with the region setter's string cast.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_regionType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_region(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).region);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// The GoogleMapTilesScale enum is returned by value.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_scaleType))]
        private static BelsadexForUnity.GoogleMapTilesScale BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_scale(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).scale;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // ScaleFactor1x is returned on failure. It is also an ordinary enum value, so the
                // exception slot must be checked.
                return BelsadexForUnity.GoogleMapTilesScale.ScaleFactor1x;
            }
        }
        /// <summary>
        /// The showCreditsOnScreen flag is returned as a byte under the same 1/0 mapping.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_showCreditsOnScreenType))]
        private static byte BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_showCreditsOnScreen(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (byte)0;
            }
        }
        /// <summary>
        /// The styles list is returned as a handle. Its setter expects a handle that resolves to a
        /// List&lt;string&gt;.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_stylesType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_styles(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).styles);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// The long result is 64 bits wide, so the native signature must match. A failure yields 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_subTileCacheBytesType))]
        private static long BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_subTileCacheBytes(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (long)0;
            }
        }
        /// <summary>
        /// Returns the component's transform as a handle, in the same way as the gameObject getter.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_transformType))]
        private static IntPtr BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return (IntPtr)0;
            }
        }
        /// <summary>
        /// The value handle is resolved and cast to string before assignment. A handle to any other
        /// type throws InvalidCastException, which is reported through the slot, and the property
        /// is left as it was.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_apiKeyType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_apiKey(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).apiKey = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Any nonzero byte is read as true. For example, 1 and 255 both set enabled to true, and
        /// only 0 sets it to false.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_enabledType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_enabled(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The flags arrive as the enum type itself. They are assigned with no check, so any bit
        /// pattern the caller sends is stored.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_hideFlagsType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Uses the same nonzero-means-true rule as the enabled setter.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_highDpiType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_highDpi(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).highDpi = value != 0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The handle must resolve to a string. Otherwise the cast fails before the assignment and
        /// the exception goes to the slot.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_languageType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_language(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).language = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The handle must resolve to a List&lt;BelsadexForUnity.GoogleMapTilesLayerType&gt;. A
        /// list of a different element type fails the cast, even if its elements look compatible.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_layerTypesType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_layerTypes(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).layerTypes = (System.Collections.Generic.List<BelsadexForUnity.GoogleMapTilesLayerType>)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// C# does not range-check enum assignment, so a number with no named GoogleMapTilesMapType
        /// member is stored exactly as received.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_mapTypeType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_mapType(IntPtr thiz, BelsadexForUnity.GoogleMapTilesMapType value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).mapType = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Resolves the handle to a string and assigns it to materialKey, following the same steps
        /// as the other string setters.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_materialKeyType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_materialKey(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The float is assigned exactly as passed in; this callback applies no clamping.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumScreenSpaceError(IntPtr thiz, float value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The int is assigned directly. Any range rules would have to come from the property
        /// itself.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumSimultaneousTileLoads(IntPtr thiz, int value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Mirrors the getter: a plain 32-bit int goes in with no conversion.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumTextureSizeType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_maximumTextureSize(IntPtr thiz, int value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The name is taken from a string handle, and a failed cast leaves the current name
        /// unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_nameType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Any nonzero byte turns the overlay flag on.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_overlayType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_overlay(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).overlay = value != 0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The region is taken from a string handle, like language and materialKey.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_regionType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_region(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).region = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The scale enum is stored unchecked, just as in the mapType setter.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_scaleType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_scale(IntPtr thiz, BelsadexForUnity.GoogleMapTilesScale value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).scale = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// showCreditsOnScreen becomes true for any nonzero byte.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_showCreditsOnScreenType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_showCreditsOnScreen(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = value != 0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The handle must resolve to a List&lt;string&gt;. The resolved list is assigned, and a
        /// failed cast leaves the old list in place.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_stylesType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_styles(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).styles = (System.Collections.Generic.List<string>)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// The 64-bit value is assigned directly, with no conversion.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_subTileCacheBytesType))]
        private static void BelsadexForUnity_BelsadexGoogleMapTilesRasterOverlay_Property_set_subTileCacheBytes(IntPtr thiz, long value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexGoogleMapTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
        /// <summary>
        /// Builds a BelsadexIntMat2x2 from two BelsadexIntVec2 arguments. Structs pass through raw
        /// pointers instead of handles, both for the inputs and for the result.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexIntMat2x2_Construct_FoRlw9gqeGSV1ZBPJBNk9gType))]
        private static void BelsadexForUnity_BelsadexIntMat2x2_Construct_FoRlw9gqeGSV1ZBPJBNk9g(BelsadexForUnity.BelsadexIntVec2* v0, BelsadexForUnity.BelsadexIntVec2* v1, BelsadexForUnity.BelsadexIntMat2x2* pReturnValue, IntPtr* reinteropException)
        {
            // This callback returns void, so the exception slot is the only sign that the output
            // was not written.
            try
            {
                // Both input pointers are read here and must point to readable BelsadexIntVec2
                // values. The result is written to *pReturnValue only after the constructor
                // returns, so if it throws, the caller's buffer keeps whatever it held before.
                BelsadexForUnity.BelsadexIntMat2x2 returnValue = new BelsadexForUnity.BelsadexIntMat2x2(*v0, *v1);
                *pReturnValue = returnValue;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
    }
}
