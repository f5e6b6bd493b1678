/*
 * Lets native code operate on managed raster overlays, runtime settings, height-sample results,
 * planar ellipsoid curves and tile excluders, with each static method covering one constructor,
 * call or property. Managed objects cross the boundary as IntPtr handles: every method resolves
 * its handles with ObjectHandleUtility.GetObjectFromHandle, casts them to the expected type, does
 * one operation, and returns primitives and enums by value or managed results as fresh handles
 * from ObjectHandleUtility.CreateHandle. Booleans cross as bytes, 1 for true and 0 for false. All
 * but the NativeImplementation getter catch any exception, store it as a handle through the
 * reinteropException pointer and return zero or default, so the caller must check that slot rather
 * than the return value. The methods share no state; they only read and write the objects their
 * handles name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AOT;
using Unity.Mathematics;
using UnityEngine;

namespace Reinterop
{
    partial class ReinteropInitializer
    {
        /// <summary>
        /// The attribute names the delegate type the native side uses for this function pointer;
        /// under ahead-of-time compilation a static method needs it to be called back from native
        /// code.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException) {
            // The handle is cast to BelsadexRasterOverlay before the upcast to Component, so a
            // handle to any other type throws InvalidCastException here and is reported through
            // reinteropException.
            try {
                // GetComponent returns null when the game object has no BelsadexPrimitiveFeatures;
                // that null is wrapped by CreateHandle like any other result, so the native side
                // has to treat the returned handle as possibly empty.
                var returnValue = ((UnityEngine.Component)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetComponent<BelsadexForUnity.BelsadexPrimitiveFeatures>();
                // The result goes back as a new handle rather than a raw reference, so the native
                // side can keep the component without the managed object being moved out from
                // under it.
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // IntPtr.Zero on failure carries no meaning of its own; only a non-empty
                // reinteropException tells the caller that this call failed.
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Resolves the overlay handle and returns the UnityEngine.Object instance ID, so the
        /// native side gets a plain int key for the object.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static unsafe int BelsadexForUnity_BelsadexRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException) {
            // The handle is cast to BelsadexRasterOverlay before the upcast, so a handle to a
            // different Unity object type fails here instead of returning that object's ID.
            try {
                var returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Zero is returned on failure, so a caller must read the exception slot before
                // trusting the ID.
                return 0;
            }
        }
        /// <summary>
        /// Both operands are cast only to UnityEngine.Object, not to BelsadexRasterOverlay, so this
        /// comparison accepts handles to any Unity object.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static unsafe byte BelsadexForUnity_BelsadexRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException) {
            // Equality goes through Unity's overloaded == for UnityEngine.Object, so a destroyed
            // object compares equal to null even while its managed reference still exists.
            try {
                var returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                // The bool becomes a byte, 1 for equal and 0 otherwise, because the native
                // signature takes a byte.
                return returnValue ? (byte)1 : (byte)0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // A failed cast also returns 0, which reads as not equal, so the exception slot
                // must be checked to tell a real mismatch from an error.
                return 0;
            }
        }
        /// <summary>
        /// Inequality mirrors the equality callback: both handles are cast only to
        /// UnityEngine.Object, so any Unity object is accepted.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static unsafe byte BelsadexForUnity_BelsadexRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException) {
            try {
                // Unity's overloaded != is used, so a destroyed object and a null reference give 0
                // here, not 1.
                var returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                return returnValue ? (byte)1 : (byte)0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // Failure returns 0, the same as an equal pair, so only the exception slot tells
                // them apart.
                return 0;
            }
        }
        /// <summary>
        /// Calls RemoveFromTileset on the resolved overlay; with no return value, the exception
        /// slot is the only sign of failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException) {
            // The handle must resolve to a BelsadexRasterOverlay; anything else throws
            // InvalidCastException before RemoveFromTileset runs.
            try {
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).RemoveFromTileset();
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Starts a coroutine on the overlay, with both the component and the enumerator passed in
        /// as handles.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException) {
            try {
                // The routine handle must resolve to a System.Collections.IEnumerator; if that
                // cast fails, no coroutine is started and the exception is reported instead.
                var returnValue = ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).StartCoroutine((System.Collections.IEnumerator)ObjectHandleUtility.GetObjectFromHandle(routine));
                // The Coroutine returned by Unity goes back as a new handle, which the native side
                // needs if it later wants to refer to this coroutine.
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Reads Behaviour.enabled through the Behaviour upcast after the overlay cast, so only
        /// overlay handles are accepted.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_enabledType))]
        static unsafe byte BelsadexForUnity_BelsadexRasterOverlay_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled;
                // True becomes 1 and false becomes 0; a failure also returns 0, so a disabled
                // overlay and an error look the same without the exception slot.
                return returnValue ? (byte)1 : (byte)0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        /// <summary>
        /// Returns the overlay's GameObject as a new handle so native code can reach the owning
        /// object.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_gameObjectType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((UnityEngine.Component)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// HideFlags is passed by value as the enum, so the native side must use the same
        /// underlying layout as UnityEngine.HideFlags.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_hideFlagsType))]
        static unsafe UnityEngine.HideFlags BelsadexForUnity_BelsadexRasterOverlay_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // default for HideFlags is HideFlags.None, which is also a valid flags value, so a
                // failure shows only in the exception slot.
                return default;
            }
        }
        /// <summary>
        /// Returns the overlay's materialKey string as a handle; the native side converts it to its
        /// own string type.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_materialKeyType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_materialKey(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// The float is returned unchanged; on failure 0.0f comes back, which is also a possible
        /// stored value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
        static unsafe float BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumScreenSpaceError(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0.0f;
            }
        }
        /// <summary>
        /// Returns maximumSimultaneousTileLoads as a plain int with no range check in this
        /// callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
        static unsafe int BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumSimultaneousTileLoads(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        /// <summary>
        /// Returns maximumTextureSize as a plain int; 0 on failure is indistinguishable from a
        /// stored 0 without the exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumTextureSizeType))]
        static unsafe int BelsadexForUnity_BelsadexRasterOverlay_Property_get_maximumTextureSize(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        /// <summary>
        /// Returns the UnityEngine.Object name as a string handle after checking, through the cast,
        /// that the handle is an overlay.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_nameType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_name(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// showCreditsOnScreen crosses as a byte, 1 for true and 0 for false.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_showCreditsOnScreenType))]
        static unsafe byte BelsadexForUnity_BelsadexRasterOverlay_Property_get_showCreditsOnScreen(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen;
                return returnValue ? (byte)1 : (byte)0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        /// <summary>
        /// subTileCacheBytes is a long, so byte counts above the int range pass through without
        /// truncation.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_subTileCacheBytesType))]
        static unsafe long BelsadexForUnity_BelsadexRasterOverlay_Property_get_subTileCacheBytes(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        /// <summary>
        /// Returns the overlay's Transform as a new handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_get_transformType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRasterOverlay_Property_get_transform(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((UnityEngine.Component)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Sets Behaviour.enabled from a byte; any nonzero value counts as true, so 2 enables the
        /// overlay just as 1 does.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_enabledType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_enabled(IntPtr thiz, byte value, IntPtr* reinteropException) {
            try {
                ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = value != 0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Stores the HideFlags value exactly as passed, so any bit combination the native side
        /// sends is kept.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_hideFlagsType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException) {
            try {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Sets materialKey from a string handle; the overlay handle is resolved first, then the
        /// value handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_materialKeyType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_materialKey(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            // If the value handle does not hold a string, the cast throws before the setter runs,
            // so the existing materialKey stays as it was.
            try {
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The float is assigned with no range check here; any check belongs to the
        /// maximumScreenSpaceError setter.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumScreenSpaceError(IntPtr thiz, float value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = value;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The int is passed straight to maximumSimultaneousTileLoads; zero or negative values are
        /// not rejected by this callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumSimultaneousTileLoads(IntPtr thiz, int value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = value;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// maximumTextureSize is assigned as given; no range check happens here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumTextureSizeType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_maximumTextureSize(IntPtr thiz, int value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize = value;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Sets the UnityEngine.Object name from a string handle; a handle that resolves to a
        /// non-string throws and leaves the name unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_nameType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            try {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Any nonzero byte turns showCreditsOnScreen on; only 0 turns it off.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_showCreditsOnScreenType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_showCreditsOnScreen(IntPtr thiz, byte value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = value != 0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The long is assigned unchanged, so negative byte counts are not filtered here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlay_Property_set_subTileCacheBytesType))]
        static unsafe void BelsadexForUnity_BelsadexRasterOverlay_Property_set_subTileCacheBytes(IntPtr thiz, long value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes = value;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The overlay and message arrive as handles while type and httpStatusCode are passed by
        /// value; the enum must match the managed BelsadexRasterOverlayLoadType layout.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRasterOverlayLoadFailureDetails_Construct___R__AqUOiZnUHIgxRnspXXwType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRasterOverlayLoadFailureDetails_Construct___R__AqUOiZnUHIgxRnspXXw(IntPtr overlay, BelsadexForUnity.BelsadexRasterOverlayLoadType type, long httpStatusCode, IntPtr message, IntPtr* reinteropException) {
            // Both handles are resolved and cast before the constructor runs, so a wrong overlay
            // or message type stops construction and no details object is made.
            try {
                var returnValue = new BelsadexForUnity.BelsadexRasterOverlayLoadFailureDetails((BelsadexForUnity.BelsadexRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(overlay), type, httpStatusCode, (string)ObjectHandleUtility.GetObjectFromHandle(message));
                // returnValue is passed to CreateHandle typed as object; if
                // BelsadexRasterOverlayLoadFailureDetails is a value type, the handle refers to a
                // boxed copy.
                return ObjectHandleUtility.CreateHandle((object)returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// This gives the same UnityEngine.Object instance ID as for overlays, but the handle must
        /// refer to a BelsadexRuntimeSettings.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static unsafe int BelsadexForUnity_BelsadexRuntimeSettings_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException) {
            // The handle is cast to BelsadexRuntimeSettings first, so an overlay handle fails here
            // even though both are UnityEngine.Object.
            try {
                var returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexRuntimeSettings)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetInstanceID();
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        /// <summary>
        /// Like the overlay comparison, this casts both handles only to UnityEngine.Object, so it
        /// compares any two Unity objects, not just runtime settings.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static unsafe byte BelsadexForUnity_BelsadexRuntimeSettings_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException) {
            try {
                // Unity's overloaded == is used, so a destroyed settings object compares equal to
                // null.
                var returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                return returnValue ? (byte)1 : (byte)0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                // A failure returns 0, the same as not equal, so check the exception slot.
                return 0;
            }
        }
        /// <summary>
        /// Inequality for runtime settings; a destroyed object and null give 0 under Unity's
        /// overloaded operator.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        static unsafe byte BelsadexForUnity_BelsadexRuntimeSettings_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException) {
            try {
                var returnValue = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                return returnValue ? (byte)1 : (byte)0;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        /// <summary>
        /// Reads HideFlags by value; default on failure is HideFlags.None.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Property_get_hideFlagsType))]
        static unsafe UnityEngine.HideFlags BelsadexForUnity_BelsadexRuntimeSettings_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexRuntimeSettings)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return default;
            }
        }
        /// <summary>
        /// maxItems is a static member, so this callback takes no object handle, only the exception
        /// slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Property_get_maxItemsType))]
        static unsafe ulong BelsadexForUnity_BelsadexRuntimeSettings_Property_get_maxItems(IntPtr* reinteropException) {
            try {
                // The value crosses as an unsigned 64-bit integer; 0 on failure is also a possible
                // setting.
                var returnValue = BelsadexForUnity.BelsadexRuntimeSettings.maxItems;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Property_get_nameType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexRuntimeSettings_Property_get_name(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((UnityEngine.Object)(BelsadexForUnity.BelsadexRuntimeSettings)ObjectHandleUtility.GetObjectFromHandle(thiz)).name;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// requestsPerCachePrune is also static, so no instance handle is involved.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Property_get_requestsPerCachePruneType))]
        static unsafe int BelsadexForUnity_BelsadexRuntimeSettings_Property_get_requestsPerCachePrune(IntPtr* reinteropException) {
            try {
                var returnValue = BelsadexForUnity.BelsadexRuntimeSettings.requestsPerCachePrune;
                return returnValue;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return 0;
            }
        }
        /// <summary>
        /// Sets HideFlags on a runtime-settings object; the cast rejects handles to any other type.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Property_set_hideFlagsType))]
        static unsafe void BelsadexForUnity_BelsadexRuntimeSettings_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException) {
            try {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexRuntimeSettings)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = value;
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Sets the name from a string handle; a non-string value handle throws before the
        /// assignment.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexRuntimeSettings_Property_set_nameType))]
        static unsafe void BelsadexForUnity_BelsadexRuntimeSettings_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            try {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexRuntimeSettings)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Builds an empty BelsadexSampleHeightResult with its parameterless constructor and hands
        /// it back as a handle for native code to fill through the setters below.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSampleHeightResult_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException) {
            try {
                var returnValue = new BelsadexForUnity.BelsadexSampleHeightResult();
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Returns the positions array as a handle, not as copied elements; the native side reads
        /// the double3 values through that handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSampleHeightResult_Property_get_longitudeLatitudeHeightPositionsType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Property_get_longitudeLatitudeHeightPositions(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexSampleHeightResult)ObjectHandleUtility.GetObjectFromHandle(thiz)).longitudeLatitudeHeightPositions;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Returns the per-position success flags as a handle to a bool array.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSampleHeightResult_Property_get_sampleSuccessType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Property_get_sampleSuccess(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexSampleHeightResult)ObjectHandleUtility.GetObjectFromHandle(thiz)).sampleSuccess;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Returns the warnings as a handle to a string array.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSampleHeightResult_Property_get_warningsType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexSampleHeightResult_Property_get_warnings(IntPtr thiz, IntPtr* reinteropException) {
            try {
                var returnValue = ((BelsadexForUnity.BelsadexSampleHeightResult)ObjectHandleUtility.GetObjectFromHandle(thiz)).warnings;
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// The value handle must hold a Unity.Mathematics.double3 array; any other type throws and
        /// the field keeps its old array.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSampleHeightResult_Property_set_longitudeLatitudeHeightPositionsType))]
        static unsafe void BelsadexForUnity_BelsadexSampleHeightResult_Property_set_longitudeLatitudeHeightPositions(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexSampleHeightResult)ObjectHandleUtility.GetObjectFromHandle(thiz)).longitudeLatitudeHeightPositions = (Unity.Mathematics.double3[])ObjectHandleUtility.GetObjectFromHandle(value);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The value handle must hold a bool array, one flag per sampled position in the native
        /// caller's layout.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSampleHeightResult_Property_set_sampleSuccessType))]
        static unsafe void BelsadexForUnity_BelsadexSampleHeightResult_Property_set_sampleSuccess(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexSampleHeightResult)ObjectHandleUtility.GetObjectFromHandle(thiz)).sampleSuccess = (bool[])ObjectHandleUtility.GetObjectFromHandle(value);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// The value handle must hold a string array; a failed cast leaves the existing warnings in
        /// place.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSampleHeightResult_Property_set_warningsType))]
        static unsafe void BelsadexForUnity_BelsadexSampleHeightResult_Property_set_warnings(IntPtr thiz, IntPtr value, IntPtr* reinteropException) {
            try {
                ((BelsadexForUnity.BelsadexSampleHeightResult)ObjectHandleUtility.GetObjectFromHandle(thiz)).warnings = (string[])ObjectHandleUtility.GetObjectFromHandle(value);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
        /// <summary>
        /// Source and destination come as pointers to double3 and are dereferenced into values
        /// before the curve factory is called.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSimplePlanarEllipsoidCurve_CallFromCenteredFixedCoordinates_Xlu0WX31sapbYyKKJDYoawType))]
        static unsafe IntPtr BelsadexForUnity_BelsadexSimplePlanarEllipsoidCurve_CallFromCenteredFixedCoordinates_Xlu0WX31sapbYyKKJDYoaw(IntPtr ellipsoid, Unity.Mathematics.double3* sourceEcef, Unity.Mathematics.double3* destinationEcef, IntPtr* reinteropException) {
            try {
                // The ellipsoid handle must resolve to BelsadexEllipsoid; the curve is built from
                // Earth-centered, Earth-fixed source and destination coordinates.
                var returnValue = BelsadexForUnity.BelsadexSimplePlanarEllipsoidCurve.FromCenteredFixedCoordinates((BelsadexForUnity.BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(ellipsoid), *sourceEcef, *destinationEcef);
                // The new curve goes back as a handle; its native counterpart is reached later
                // through the NativeImplementation getter.
                return ObjectHandleUtility.CreateHandle(returnValue);
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Unlike the other callbacks, this getter has no exception slot and no try block; its only
        /// special case is a null object.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexSimplePlanarEllipsoidCurve_Property_get_NativeImplementationType))]
        static IntPtr BelsadexForUnity_BelsadexSimplePlanarEllipsoidCurve_Property_get_NativeImplementation(IntPtr thiz) {
            // The handle is cast straight to BelsadexSimplePlanarEllipsoidCurve, so it must name a
            // curve.
            var returnValue = (BelsadexForUnity.BelsadexSimplePlanarEllipsoidCurve)ObjectHandleUtility.GetObjectFromHandle(thiz);
            if (returnValue == null) {
                // A handle that resolves to null yields a zero pointer, so the native side can
                // test for a missing curve.
                return IntPtr.Zero;
            }
            // NativeImplementation is treated as a SafeHandle and its raw pointer is returned with
            // DangerousGetHandle, which takes no reference, so the pointer is valid only while the
            // managed SafeHandle is alive.
            return ((SafeHandle)returnValue.NativeImplementation).DangerousGetHandle();
        }
        /// <summary>
        /// Both handles must resolve to their exact types, excluder and Belsadex3DTileset; a
        /// mismatch is reported through the exception slot and the excluder is not added.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexTileExcluder_CallAddToTileset_SrfNoP9IJM__ZwyysR9yJTQType))]
        static unsafe void BelsadexForUnity_BelsadexTileExcluder_CallAddToTileset_SrfNoP9IJM__ZwyysR9yJTQ(IntPtr thiz, IntPtr tileset, IntPtr* reinteropException) {
            // AddToTileset runs only after both casts succeed; it returns nothing, so the
            // exception slot is the only sign of failure.
            try {
                ((BelsadexForUnity.BelsadexTileExcluder)ObjectHandleUtility.GetObjectFromHandle(thiz)).AddToTileset((BelsadexForUnity.Belsadex3DTileset)ObjectHandleUtility.GetObjectFromHandle(tileset));
            } catch(Exception exception) {
                *reinteropException = ObjectHandleUtility.CreateHandle(exception);
            }
        }
    }
}
