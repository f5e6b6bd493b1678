/*
 * Exposes members of several managed types to native code as static callbacks that native code can
 * invoke directly. Each callback receives objects as opaque nint handles, resolves them through
 * ObjectHandleUtility, casts them to the expected type, then reads, writes, constructs, compares
 * or disposes. Strings, arrays and objects leave as new handles, while numbers, flags, enums and
 * double3 cross by value or through pointers. The Construct callbacks hand out handles that later
 * callbacks take as thiz, and the Dispose callbacks call Dispose on the object behind such a
 * handle. Most callbacks catch any exception, store a handle to it in the caller's
 * reinteropException slot and return a default, so a native caller must check that slot before
 * trusting a result; the three NativeImplementation getters take no such slot.
 */
using AOT;
using System;
using Unity.Mathematics;
using UnityEngine;
using BelsadexForUnity;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Native setter for maximumSimultaneousTileLoads: resolves thiz to the overlay and passes
        /// the 32-bit value through unchanged, with no range check here, so zero or negative counts
        /// reach the property exactly as given.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
        private static unsafe void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumSimultaneousTileLoads(nint thiz, int value, nint* reinteropException)
        {
            // The try covers both the handle lookup and the assignment: a handle to an object of
            // another type fails the cast with InvalidCastException, a null object fails on member
            // access, and either way the exception becomes a handle in *reinteropException instead
            // of propagating out of the callback.
            try
            {
                var overlay = (BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
                overlay.maximumSimultaneousTileLoads = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Same pattern for maximumTextureSize, also a plain 32-bit int copied into the property
        /// without clamping.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumTextureSizeType))]
        private static unsafe void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_maximumTextureSize(nint thiz, int value, nint* reinteropException)
        {
            try
            {
                var overlay = (BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
                overlay.maximumTextureSize = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The new name arrives as a handle, not as characters, so the string must already be
        /// registered in the handle table before native code calls this.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_nameType))]
        private static unsafe void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_name(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                var overlay = (BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // The lookup and cast on the right run before the assignment, so if the handle
                // resolves to something other than a string the cast throws and the overlay keeps
                // its previous name; a lookup that yields null casts without error and assigns
                // null.
                overlay.name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The flag crosses as a byte rather than a bool, since bool has no fixed native size; the
        /// value is decoded below.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_showCreditsOnScreenType))]
        private static unsafe void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_showCreditsOnScreen(nint thiz, byte value, nint* reinteropException)
        {
            try
            {
                var overlay = (BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // Any nonzero byte counts as true: 1 and 255 both turn the flag on, and only 0
                // turns it off.
                overlay.showCreditsOnScreen = value != 0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The cache size is a 64-bit long, so sizes past the int range fit; 4 GiB is 4294967296
        /// bytes, which would overflow an int but passes here unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_subTileCacheBytesType))]
        private static unsafe void BelsadexForUnity_BelsadexDebugColorizeTilesRasterOverlay_Property_set_subTileCacheBytes(nint thiz, long value, nint* reinteropException)
        {
            try
            {
                var overlay = (BelsadexDebugColorizeTilesRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
                overlay.subTileCacheBytes = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Returns the engine instance ID of the ellipsoid straight back as the int result, with no
        /// handle involved.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe int BelsadexForUnity_BelsadexEllipsoid_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return ellipsoid.GetInstanceID();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A failed call also returns 0, so the return value alone does not show failure;
                // the exception slot does.
                return 0;
            }
        }

        /// <summary>
        /// Equality callback for two handles; the result is encoded as byte 1 for equal and 0
        /// otherwise, the same byte convention the showCreditsOnScreen setter reads.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexEllipsoid_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                // Both operands are cast to UnityEngine.Object, not BelsadexEllipsoid, so the
                // engine's overloaded == is used.
                var left = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x);
                var right = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                // With the engine operator, a destroyed object compares equal to null, so a handle
                // to a destroyed object and a handle resolving to null give 1 here, as do two
                // handles to the same object.
                return left == right ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure this returns 0, which reads as not equal; only the exception slot
                // tells a failure apart from a real result.
                return 0;
            }
        }

        /// <summary>
        /// Mirror of the equality callback with the same UnityEngine.Object casts; it returns 1
        /// when the operands differ under the engine's != operator.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
        private static unsafe byte BelsadexForUnity_BelsadexEllipsoid_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(nint x, nint y, nint* reinteropException)
        {
            try
            {
                var left = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x);
                var right = (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y);
                return left != right ? (byte)1 : (byte)0;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure this also returns 0, which by this callback's encoding means equal;
                // so a failed equality call and a failed inequality call both give 0, and neither
                // result is consistent without checking the slot.
                return 0;
            }
        }

        /// <summary>
        /// The HideFlags enum is returned by value and crosses the boundary as its underlying
        /// integer.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_get_hideFlagsType))]
        private static unsafe HideFlags BelsadexForUnity_BelsadexEllipsoid_Property_get_hideFlags(nint thiz, nint* reinteropException)
        {
            try
            {
                var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return ellipsoid.hideFlags;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // The failure default HideFlags.None is the same value an object with no flags set
                // returns, so again the slot is the only signal.
                return HideFlags.None;
            }
        }

        /// <summary>
        /// Returns the ellipsoid's name wrapped in a handle created on each call, not as a
        /// character buffer.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_get_nameType))]
        private static unsafe nint BelsadexForUnity_BelsadexEllipsoid_Property_get_name(nint thiz, nint* reinteropException)
        {
            try
            {
                var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // CreateHandle runs inside the try, so a failure while wrapping the string is
                // reported through the slot as well.
                return ObjectHandleUtility.CreateHandle(ellipsoid.name);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // 0 on failure means no handle was produced for the name.
                return 0;
            }
        }

        /// <summary>
        /// Gives native code the pointer behind the ellipsoid's native implementation; unlike the
        /// other callbacks it is not unsafe, takes no exception slot and has no try block.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_get_NativeImplementationType))]
        private static nint BelsadexForUnity_BelsadexEllipsoid_Property_get_NativeImplementation(nint thiz)
        {
            var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // Because BelsadexEllipsoid is a UnityEngine.Object (the equality callbacks cast it to
            // one), this == uses the engine's overload and takes this branch for a destroyed
            // object as well as for a null reference, returning a zero pointer.
            if (ellipsoid == null)
            {
                return IntPtr.Zero;
            }
            // DangerousGetHandle returns the raw pointer without taking a reference on the
            // SafeHandle, so the pointer carries no ownership and stays meaningful only while the
            // managed object keeps its native implementation.
            return ellipsoid.NativeImplementation.DangerousGetHandle();
        }

        /// <summary>
        /// The double3 radii are not returned as a value; the caller passes a pointer to its own
        /// buffer of three doubles and this callback writes into it.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_get_radiiType))]
        private static unsafe void BelsadexForUnity_BelsadexEllipsoid_Property_get_radii(nint thiz, double3* pReturnValue, nint* reinteropException)
        {
            try
            {
                // If the lookup or cast throws, *pReturnValue is never written and the caller's
                // buffer keeps whatever it held before, so it must not be read unless the slot is
                // empty.
                var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
                *pReturnValue = ellipsoid.radii;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// WGS84 is static on BelsadexEllipsoid, so this callback takes no thiz handle, only the
        /// exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_get_WGS84Type))]
        private static unsafe nint BelsadexForUnity_BelsadexEllipsoid_Property_get_WGS84(nint* reinteropException)
        {
            try
            {
                // Each call wraps the current value of BelsadexEllipsoid.WGS84 in a handle; if
                // that evaluation throws, the slot receives it and 0 is returned.
                return ObjectHandleUtility.CreateHandle(BelsadexEllipsoid.WGS84);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Sets hideFlags from an enum passed by value; combined flag values pass through as given,
        /// with no validation here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_set_hideFlagsType))]
        private static unsafe void BelsadexForUnity_BelsadexEllipsoid_Property_set_hideFlags(nint thiz, HideFlags value, nint* reinteropException)
        {
            try
            {
                var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
                ellipsoid.hideFlags = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Name setter for an ellipsoid, using the same string-handle pattern as the overlay's name
        /// setter.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_set_nameType))]
        private static unsafe void BelsadexForUnity_BelsadexEllipsoid_Property_set_name(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // As with the overlay, a handle to a non-string throws at the cast and the current
                // name is left in place.
                ellipsoid.name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The new radii arrive by pointer to a caller-owned double3 rather than by value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexEllipsoid_Property_set_radiiType))]
        private static unsafe void BelsadexForUnity_BelsadexEllipsoid_Property_set_radii(nint thiz, double3* value, nint* reinteropException)
        {
            try
            {
                var ellipsoid = (BelsadexEllipsoid)ObjectHandleUtility.GetObjectFromHandle(thiz);
                // The pointer is dereferenced inside the try and the three doubles are copied into
                // the property as a struct assignment, so later changes to the caller's buffer do
                // not affect the ellipsoid.
                ellipsoid.radii = *value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Parameterless constructor for a feature; the returned handle is what the other feature
        /// callbacks take as thiz.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeature_Construct_1B2M2Y8AsgTpgAmY7PhCfg(nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new BelsadexFeature());
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // 0 on failure means no object was created or handed out.
                return 0;
            }
        }

        /// <summary>
        /// Returns the feature's className as a new handle on each call.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Property_get_classNameType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeature_Property_get_className(nint thiz, nint* reinteropException)
        {
            try
            {
                var feature = (BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return ObjectHandleUtility.CreateHandle(feature.className);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Returns featureTableName as a new handle, following the same pattern as className.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Property_get_featureTableNameType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeature_Property_get_featureTableName(nint thiz, nint* reinteropException)
        {
            try
            {
                var feature = (BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return ObjectHandleUtility.CreateHandle(feature.featureTableName);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Pointer getter for a feature's native implementation, without an exception slot; when
        /// the lookup gives null it returns a zero pointer instead.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Property_get_NativeImplementationType))]
        private static nint BelsadexForUnity_BelsadexFeature_Property_get_NativeImplementation(nint thiz)
        {
            var feature = (BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(thiz);
            if (feature == null)
            {
                return IntPtr.Zero;
            }
            return feature.NativeImplementation.DangerousGetHandle();
        }

        /// <summary>
        /// The string array crosses as a single handle for the whole array, not one handle per
        /// element.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Property_get_propertiesType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeature_Property_get_properties(nint thiz, nint* reinteropException)
        {
            try
            {
                var feature = (BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return ObjectHandleUtility.CreateHandle(feature.properties);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Sets className from a string handle; a handle to another type leaves the old value
        /// because the cast fails before the assignment.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Property_set_classNameType))]
        private static unsafe void BelsadexForUnity_BelsadexFeature_Property_set_className(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                var feature = (BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(thiz);
                feature.className = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets featureTableName with the same string-handle pattern and the same behaviour on a
        /// wrong type.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Property_set_featureTableNameType))]
        private static unsafe void BelsadexForUnity_BelsadexFeature_Property_set_featureTableName(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                var feature = (BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(thiz);
                feature.featureTableName = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// The object behind value must be a string[] at run time: an object[] fails this cast even
        /// if every element is a string, and the feature then keeps its previous array.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeature_Property_set_propertiesType))]
        private static unsafe void BelsadexForUnity_BelsadexFeature_Property_set_properties(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                var feature = (BelsadexFeature)ObjectHandleUtility.GetObjectFromHandle(thiz);
                feature.properties = (string[])ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Calls Dispose on the feature ID attribute behind thiz; any exception it raises is
        /// returned through the slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdAttribute_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                attribute.Dispose();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Parameterless constructor for a feature ID attribute, returning its handle or 0 if
        /// construction throws.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeatureIdAttribute_Construct_1B2M2Y8AsgTpgAmY7PhCfg(nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new BelsadexFeatureIdAttribute());
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// featureCount is read as a 64-bit long and returned directly.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_featureCountType))]
        private static unsafe long BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_featureCount(nint thiz, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return attribute.featureCount;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // 0L on failure is also a plausible real count, so the slot decides which it is.
                return 0L;
            }
        }

        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_labelType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_label(nint thiz, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return ObjectHandleUtility.CreateHandle(attribute.label);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Pointer getter for the attribute's native implementation, again with no exception slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_NativeImplementationType))]
        private static nint BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_NativeImplementation(nint thiz)
        {
            var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // The cast to object forces a plain reference comparison that skips any overloaded ==
            // on the type, so only an actual null reference takes this branch.
            if ((object)attribute == null)
            {
                return IntPtr.Zero;
            }
            return attribute.NativeImplementation.DangerousGetHandle();
        }

        /// <summary>
        /// Returns nullFeatureId as a 64-bit long.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_nullFeatureIdType))]
        private static unsafe long BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_nullFeatureId(nint thiz, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return attribute.nullFeatureId;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // 0L on failure can also be a real ID value, so it is not a failure marker on its
                // own.
                return 0L;
            }
        }

        /// <summary>
        /// Returns propertyTableIndex as a 64-bit long.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_propertyTableIndexType))]
        private static unsafe long BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_propertyTableIndex(nint thiz, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return attribute.propertyTableIndex;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // 0L on failure matches a real index of 0, so only the slot separates the two.
                return 0L;
            }
        }

        /// <summary>
        /// Returns the attribute's status enum by value.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_statusType))]
        private static unsafe BelsadexFeatureIdAttributeStatus BelsadexForUnity_BelsadexFeatureIdAttribute_Property_get_status(nint thiz, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return attribute.status;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure this returns Valid, so a caller reading only the status would take a
                // failed call for a valid attribute; the exception slot is the only sign of
                // failure.
                return BelsadexFeatureIdAttributeStatus.Valid;
            }
        }

        /// <summary>
        /// Sets featureCount from a 64-bit long without range checks, so zero or negative counts
        /// reach the property as given.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_featureCountType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_featureCount(nint thiz, long value, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                attribute.featureCount = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets the label from a string handle; a non-string handle throws at the cast and keeps
        /// the old label.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_labelType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_label(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                attribute.label = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets nullFeatureId as a long, passed through unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_nullFeatureIdType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_nullFeatureId(nint thiz, long value, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                attribute.nullFeatureId = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets propertyTableIndex as a long, with no bounds check against any table here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_propertyTableIndexType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_propertyTableIndex(nint thiz, long value, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                attribute.propertyTableIndex = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets status from the enum value as given; an integer outside the declared members is not
        /// rejected here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_statusType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdAttribute_Property_set_status(nint thiz, BelsadexFeatureIdAttributeStatus value, nint* reinteropException)
        {
            try
            {
                var attribute = (BelsadexFeatureIdAttribute)ObjectHandleUtility.GetObjectFromHandle(thiz);
                attribute.status = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Calls Dispose on the feature ID set behind thiz, reporting any exception through the
        /// slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdSet_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                featureIdSet.Dispose();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Parameterless constructor for a feature ID set, returning its handle or 0 on failure.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeatureIdSet_Construct_1B2M2Y8AsgTpgAmY7PhCfg(nint* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle(new BelsadexFeatureIdSet());
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Overload taking the feature count; the two constructors are exposed as separate
        /// callbacks because a native callback cannot be overloaded by signature.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Construct_AdNLRR1TzhjQ9htOxA80NwType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeatureIdSet_Construct_AdNLRR1TzhjQ9htOxA80Nw(long featureCount, nint* reinteropException)
        {
            try
            {
                // featureCount goes straight to the constructor without a range check here, so
                // zero or negative values reach it unchanged.
                return ObjectHandleUtility.CreateHandle(new BelsadexFeatureIdSet(featureCount));
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Returns the set's featureCount as a long.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_get_featureCountType))]
        private static unsafe long BelsadexForUnity_BelsadexFeatureIdSet_Property_get_featureCount(nint thiz, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return featureIdSet.featureCount;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0L;
            }
        }

        /// <summary>
        /// Returns the set's label as a new handle on each call.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_get_labelType))]
        private static unsafe nint BelsadexForUnity_BelsadexFeatureIdSet_Property_get_label(nint thiz, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return ObjectHandleUtility.CreateHandle(featureIdSet.label);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0;
            }
        }

        /// <summary>
        /// Returns nullFeatureId for the set as a long.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_get_nullFeatureIdType))]
        private static unsafe long BelsadexForUnity_BelsadexFeatureIdSet_Property_get_nullFeatureId(nint thiz, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return featureIdSet.nullFeatureId;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0L;
            }
        }

        /// <summary>
        /// Returns propertyTableIndex for the set; 0L on failure matches a real index of 0.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_get_propertyTableIndexType))]
        private static unsafe long BelsadexForUnity_BelsadexFeatureIdSet_Property_get_propertyTableIndex(nint thiz, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                return featureIdSet.propertyTableIndex;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return 0L;
            }
        }

        /// <summary>
        /// Sets featureCount on the set from a long, unchecked here.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_set_featureCountType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_featureCount(nint thiz, long value, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                featureIdSet.featureCount = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets the set's label from a string handle; a non-string handle leaves the label
        /// unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_set_labelType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_label(nint thiz, nint value, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                featureIdSet.label = (string)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets nullFeatureId on the set, passed through as a long.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_set_nullFeatureIdType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_nullFeatureId(nint thiz, long value, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                featureIdSet.nullFeatureId = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Sets propertyTableIndex on the set, passed through as a long.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdSet_Property_set_propertyTableIndexType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdSet_Property_set_propertyTableIndex(nint thiz, long value, nint* reinteropException)
        {
            try
            {
                var featureIdSet = (BelsadexFeatureIdSet)ObjectHandleUtility.GetObjectFromHandle(thiz);
                featureIdSet.propertyTableIndex = value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Calls Dispose on the feature ID texture behind thiz; any exception it throws goes back
        /// through the slot.
        /// </summary>
        [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexFeatureIdTexture_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
        private static unsafe void BelsadexForUnity_BelsadexFeatureIdTexture_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(nint thiz, nint* reinteropException)
        {
            try
            {
                var featureIdTexture = (BelsadexFeatureIdTexture)ObjectHandleUtility.GetObjectFromHandle(thiz);
                featureIdTexture.Dispose();
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
    }
}
