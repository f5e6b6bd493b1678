/*
 * Exposes two Unity components, BelsadexCreditSystem and BelsadexDebugColorizeTilesRasterOverlay,
 * to native code through static callbacks marked with MonoPInvokeCallback. Native code refers to
 * managed objects by IntPtr handles, so each callback first resolves its handles with
 * ObjectHandleUtility.GetObjectFromHandle and casts them to the expected type. It then calls one
 * managed method or property and sends the result back. Managed objects and strings go back as new
 * handles from CreateHandle, booleans as a byte of 1 or 0, and numbers and enums as plain values.
 * Each callback except the two NativeImplementation getters catches any exception, writes a handle
 * to it through reinteropException, and returns a default value.
 */
using System;
using System.Collections.Generic;
using AOT;
using UnityEngine;
using UnityEngine.Rendering;
using Unity.Mathematics;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Reinterop
{
    partial class ReinteropInitializer
    {
        /// <summary>
        /// Native callers cannot pick the component type: the generic argument is fixed to
        /// BelsadexPrimitiveFeatures. That component is looked up on the credit system's
        /// GameObject, and whatever GetComponent yields is wrapped in a fresh handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
        {
            // The cast sits inside the try on purpose. A handle that resolves to something other
            // than a BelsadexCreditSystem throws InvalidCastException, and the catch turns that
            // into an exception handle instead of letting it reach native frames.
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure the exception handle written through reinteropException is the real
                // signal. IntPtr.Zero is only the default the signature forces.
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// This is a static call, so there is no thiz handle to resolve. The only parameter is the
        /// exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_CallGetDefaultCreditSystem_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_CallGetDefaultCreditSystem_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
        {
            try
            {
                // GetDefaultCreditSystem is reached through the class itself, and the instance it
                // returns crosses back as a new handle.
                return ObjectHandleUtility.CreateHandle(BelsadexForUnity.BelsadexCreditSystem.GetDefaultCreditSystem());
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The instance ID is an int and crosses the boundary as a plain value, with no handle
        /// allocated for it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static int BelsadexForUnity_BelsadexCreditSystem_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // Zero is the failure default. Native code has to consult the exception slot to
                // tell it apart from a real ID.
                return 0;
            }
        }

        /// <summary>
        /// The count of images still loading comes back as a raw int, read at the moment of the
        /// call.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_CallGetNumberOfLoadingImages_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static int BelsadexForUnity_BelsadexCreditSystem_CallGetNumberOfLoadingImages_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetNumberOfLoadingImages();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Both arguments are handles. The url handle must resolve to a managed System.String, and
        /// the value LoadImage returns is wrapped in a new handle. If url resolves to something
        /// else, for example a Texture, the string cast throws and the exception is reported
        /// through the slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_CallLoadImage_i4__FgVIR5VYHO4KBzPBwNQType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_CallLoadImage_i4__FgVIR5VYHO4KBzPBwNQ(IntPtr thiz, IntPtr url, IntPtr* reinteropException)
        {
            try
            {
                // Order of work: resolve thiz, cast it, resolve url, cast it, call LoadImage, then
                // wrap the result. A failure in any step lands in the catch.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).LoadImage((System.String)ObjectHandleUtility.GetObjectFromHandle(url)));
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Both operands are cast to UnityEngine.Object rather than BelsadexCreditSystem, so
        /// Unity's overloaded == decides the result, and a destroyed object compares equal to null.
        /// The bool is returned as byte 1 or 0 so the native side reads a one-byte value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexCreditSystem_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                // Example: if x resolves to a destroyed component and y to null, Unity's == yields
                // true and the callback returns 1.
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// This mirrors the equality callback through Unity's overloaded != and returns 1 when the
        /// objects differ. Because the catch also returns 0, a failed comparison reads as "equal"
        /// unless the exception slot is checked.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexCreditSystem_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The routine handle must resolve to an IEnumerator. The coroutine runs on this component,
        /// and the Coroutine object Unity returns is wrapped so native code can keep a reference to
        /// it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The enabled flag becomes 1 for true and 0 for false.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_enabledType))]
        unsafe private static byte BelsadexForUnity_BelsadexCreditSystem_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The GameObject that owns the component crosses back as a new handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_gameObjectType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// HideFlags is an enum and is passed by value in both directions. On failure the callback
        /// reports HideFlags.None.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_hideFlagsType))]
        unsafe private static UnityEngine.HideFlags BelsadexForUnity_BelsadexCreditSystem_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return UnityEngine.HideFlags.None;
            }
        }

        /// <summary>
        /// The images property value is returned wrapped in a handle, not copied element by
        /// element.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_imagesType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_images(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).images);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The name string is not marshalled as characters. It goes back as a handle to the managed
        /// string object.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_nameType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Unlike the other callbacks, this one has no exception slot and no try block. When the
        /// handle resolves to null, it returns IntPtr.Zero.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_NativeImplementationType))]
        private static IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_NativeImplementation(IntPtr thiz)
        {
            var target = (BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // Because the target is a Unity component, this comparison uses Unity's overloaded ==,
            // which also treats a destroyed component as null.
            if (target == null) return IntPtr.Zero;
            // The value returned is the raw pointer behind NativeImplementation obtained with
            // DangerousGetHandle, not a new object handle from ObjectHandleUtility.
            return target.NativeImplementation.DangerousGetHandle();
        }

        /// <summary>
        /// The onScreenCredits property value is wrapped in a handle for the native side.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_onScreenCreditsType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_onScreenCredits(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).onScreenCredits);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The popupCredits property value is wrapped the same way as onScreenCredits.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_popupCreditsType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_popupCredits(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).popupCredits);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The component's Transform crosses back as a new handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_get_transformType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexCreditSystem_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Any nonzero byte is read as true. For example, value 2 sets enabled to true, and only 0
        /// sets it to false.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_set_enabledType))]
        unsafe private static void BelsadexForUnity_BelsadexCreditSystem_Property_set_enabled(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = (value != 0);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The enum value arrives by value and is stored as given. No flag combination is checked
        /// here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_set_hideFlagsType))]
        unsafe private static void BelsadexForUnity_BelsadexCreditSystem_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The value handle must resolve to a System.String. Otherwise the cast throws before the
        /// name is touched.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexCreditSystem_Property_set_nameType))]
        unsafe private static void BelsadexForUnity_BelsadexCreditSystem_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexCreditSystem)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// This void call has no result to return, so a failure is visible to native code only
        /// through the exception handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            // The cast and the AddToTileset call both sit inside the try, so a wrong handle type
            // is reported the same way as a failure inside AddToTileset.
            try
            {
                ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).AddToTileset();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// This takes the same path as the credit system's GetComponent callback, but the thiz
        /// handle must resolve to a BelsadexDebugColorizeTilesRasterOverlay.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The overlay side asks for BelsadexPrimitiveFeatures too. The result is a handle
                // that may wrap Unity's null when there is none.
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>());
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // IntPtr.Zero is the failure default. The exception handle has already been
                // written through the slot.
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The overlay's instance ID is returned as a plain int, with 0 on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static int BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The body matches the credit system equality callback. Only the delegate type differs,
        /// and any two handles to UnityEngine.Object values can be compared.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Unity's != is used here, so a destroyed overlay and a null handle count as equal and the
        /// callback returns 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        unsafe private static byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
        {
            try
            {
                return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Like AddToTileset, this returns nothing. Native code learns of a failure only by
        /// checking the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        unsafe private static void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).RemoveFromTileset();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The routine handle must resolve to an IEnumerator. The coroutine runs on the overlay
        /// component, and the Coroutine Unity returns is wrapped in a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine)));
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The overlay's enabled flag is sent as byte 1 or 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_enabledType))]
        unsafe private static byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The overlay's owning GameObject is returned as a fresh handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_gameObjectType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The enum is returned by value, with HideFlags.None on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_hideFlagsType))]
        unsafe private static UnityEngine.HideFlags BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return UnityEngine.HideFlags.None;
            }
        }

        /// <summary>
        /// The materialKey string goes back as a handle to the managed string, not as raw
        /// characters.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_materialKeyType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_materialKey(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The float is returned directly. The failure default is 0.0f, which native code cannot
        /// tell from a stored zero without the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
        unsafe private static float BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumScreenSpaceError(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0.0f;
            }
        }

        /// <summary>
        /// The int property crosses as a plain value, with 0 on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
        unsafe private static int BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumSimultaneousTileLoads(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The maximumTextureSize int is returned unchanged, with 0 as the failure default.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumTextureSizeType))]
        unsafe private static int BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_maximumTextureSize(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The overlay's name string is wrapped in a handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_nameType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Like the credit system version, this callback has no exception slot. A null target gives
        /// IntPtr.Zero; otherwise it returns the pointer from
        /// NativeImplementation.DangerousGetHandle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_NativeImplementationType))]
        private static IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_NativeImplementation(IntPtr thiz)
        {
            var target = (BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // This null test uses Unity's overloaded ==, so a destroyed overlay also yields
            // IntPtr.Zero instead of reaching NativeImplementation.
            if (target == null) return IntPtr.Zero;
            return target.NativeImplementation.DangerousGetHandle();
        }

        /// <summary>
        /// The bool property is reduced to byte 1 or 0 for the native side.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_showCreditsOnScreenType))]
        unsafe private static byte BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_showCreditsOnScreen(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The cache size is a 64-bit long, so sizes above the int range pass through unchanged.
        /// The failure default is 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_subTileCacheBytesType))]
        unsafe private static long BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_subTileCacheBytes(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// The overlay's Transform crosses back as a new handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_transformType))]
        unsafe private static IntPtr BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Any nonzero byte enables the overlay, and 0 disables it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_enabledType))]
        unsafe private static void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_enabled(IntPtr thiz, byte value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = (value != 0);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The HideFlags value is assigned exactly as passed.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_hideFlagsType))]
        unsafe private static void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The value handle is resolved and cast to System.String before assignment. A handle to
        /// any other type throws and leaves materialKey unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_materialKeyType))]
        unsafe private static void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_materialKey(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (System.String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The float is assigned as given, with no range check in this callback. An exception
        /// thrown by the setter is reported through the slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
        unsafe private static void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumScreenSpaceError(IntPtr thiz, float value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
    }
}
