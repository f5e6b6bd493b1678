/*
 * Exposes the properties of a web map tile service raster overlay component to native code as
 * static callbacks. Each callback reads or writes a single property. Native code passes the
 * component as an opaque handle. Each callback turns that handle back into the object through
 * ObjectHandleUtility, and reference results such as strings, GameObjects and Transforms go back
 * out as new handles made the same way. In the try-wrapped callbacks, a thrown exception is itself
 * wrapped in a handle and stored through the pointer the caller supplied, and a getter then
 * returns a fallback value. Booleans cross as bytes: 1 or 0 going out, and any nonzero value
 * counting as true coming in.
 */
using System;
using UnityEngine;

namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Getter for format, registered for native calls through a delegate type of the matching
        /// name. It resolves thiz, casts it to the overlay type and reads the string. If the handle
        /// resolves to null, the member access throws; if it resolves to another type, the cast
        /// throws. Both cases end in the catch below.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_formatType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_format(IntPtr thiz, IntPtr* reinteropException)
        {
            // Resolving thiz sits inside the try as well as the property read, so a bad handle is
            // reported through the exception slot instead of unwinding into native code.
            try
            {
                // The string is not marshalled as characters; native code receives a new handle to
                // the String object and reads it through the same handle table.
                return ObjectHandleUtility.CreateHandle((String)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).format);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // The slot is written only on this path and left untouched on success, so whatever
                // the caller stored there beforehand remains; that slot, not the zero IntPtr
                // returned here, is what marks the call as failed.
                return default;
            }
        }

        /// <summary>
        /// Getter for the GameObject this component is attached to, returned to native code as a
        /// new handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_gameObjectType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The inner cast requires the overlay type before the widening to Component
                // selects the inherited gameObject property. An object that is some other
                // Component still fails at the first cast.
                return ObjectHandleUtility.CreateHandle((GameObject)((Component)(BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).gameObject);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // Zero handle on failure, with the exception handle already stored for the caller.
                return default;
            }
        }

        /// <summary>
        /// Getter for hideFlags. The enum is returned by value, so no handle is created and native
        /// code receives its underlying integer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_hideFlagsType))]
        private static unsafe UnityEngine.HideFlags BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The upcast to UnityEngine.Object reaches the hideFlags defined on that base
                // class.
                return (UnityEngine.HideFlags)((UnityEngine.Object)(BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // default(HideFlags) is zero, which is also the legitimate "no flags" value, so a
                // zero result means nothing without checking the exception slot.
                return default;
            }
        }

        /// <summary>
        /// Getter for the layer string; like format, it returns a handle to the String object
        /// rather than its text.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_layerType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_layer(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The result of the layer property goes into CreateHandle, so native code must
                // resolve the returned value as a handle before use.
                return ObjectHandleUtility.CreateHandle((String)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).layer);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for materialKey, returned as a string handle in the same way as format and layer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_materialKeyType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_materialKey(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The materialKey value is wrapped as it stands; nothing in this callback reads or
                // checks its contents.
                return ObjectHandleUtility.CreateHandle((String)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for maximumLevel, returned directly as a 32-bit integer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumLevelType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumLevel(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumLevel;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // A failed read returns 0, which is also a usable level value, so callers must
                // consult the exception slot to tell the two apart.
                return default;
            }
        }

        /// <summary>
        /// Getter for maximumScreenSpaceError, returned as a 32-bit float; a failure yields 0.0f
        /// plus the exception handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
        private static unsafe Single BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumScreenSpaceError(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Single)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for maximumSimultaneousTileLoads, returned as an Int32 without conversion beyond
        /// the explicit cast.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumSimultaneousTileLoads(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for maximumTextureSize as an Int32; 0 on failure, with the exception recorded.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumTextureSizeType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_maximumTextureSize(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for minimumLevel. This callback does not compare it with maximumLevel; each is
        /// read independently.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_minimumLevelType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_minimumLevel(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).minimumLevel;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for the object name, returned as a new string handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_nameType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // The upcast to UnityEngine.Object picks the name property inherited from that
                // base class.
                return ObjectHandleUtility.CreateHandle((String)((UnityEngine.Object)(BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for NativeImplementation. Unlike the other callbacks, it takes no exception
        /// pointer and has no try block, so it has no channel for reporting a failure to the
        /// caller.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_NativeImplementationType))]
        private static IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_NativeImplementation(IntPtr thiz)
        {
            var this_ = (BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz);
            // A handle that resolves to null gives IntPtr.Zero instead of dereferencing. For
            // example, a handle to a null object returns 0 here.
            if (this_ == null)
            {
                return IntPtr.Zero;
            }

            // DangerousGetHandle yields the raw pointer wrapped by NativeImplementation. It is
            // passed through unchanged rather than wrapped by ObjectHandleUtility, unlike the
            // reference results of the other getters.
            return this_.NativeImplementation.DangerousGetHandle();
        }

        /// <summary>
        /// Getter for projection, returned by value as the enum itself.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_projectionType))]
        private static unsafe BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlayProjection BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_projection(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlayProjection)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).projection;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                // On failure this returns WebMercator explicitly rather than default. A failed
                // read therefore looks like a valid projection, and only the exception slot tells
                // it from a real result.
                return BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlayProjection.WebMercator;
            }
        }

        /// <summary>
        /// Getter for rectangleEast as a Double. It and the north, south and west getters below
        /// follow one pattern, each returning 0.0 on failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleEastType))]
        private static unsafe Double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleEast(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Double)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleEast;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for rectangleNorth. It is read independently of rectangleSouth; no ordering
        /// between the two is checked here.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleNorthType))]
        private static unsafe Double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleNorth(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Double)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleNorth;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for rectangleSouth, returned unchanged as a Double.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleSouthType))]
        private static unsafe Double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleSouth(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Double)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleSouth;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for rectangleWest. With rectangleEast, rectangleNorth and rectangleSouth it makes
        /// up the four bounds that native code reads one call at a time.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleWestType))]
        private static unsafe Double BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rectangleWest(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Double)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleWest;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for rootTilesX as an Int32; a failure yields 0 and the exception handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rootTilesXType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rootTilesX(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesX;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for rootTilesY, mirroring rootTilesX.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rootTilesYType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_rootTilesY(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesY;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for showCreditsOnScreen. The bool becomes a byte because the callback returns
        /// Byte: true gives 1 and false gives 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_showCreditsOnScreenType))]
        private static unsafe Byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_showCreditsOnScreen(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                // Only 1 or 0 can come out of this ternary. A failure also yields 0, the same as
                // false, so the exception slot distinguishes the two.
                return (Byte)(((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen ? 1 : 0);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for specifyTileMatrixSetLabels, encoded as a 1 or 0 byte.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyTileMatrixSetLabelsType))]
        private static unsafe Byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyTileMatrixSetLabels(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Byte)(((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyTileMatrixSetLabels ? 1 : 0);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for specifyTilingScheme, using the same bool-to-byte encoding.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyTilingSchemeType))]
        private static unsafe Byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyTilingScheme(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Byte)(((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyTilingScheme ? 1 : 0);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for specifyZoomLevels, returned as byte 1 for true and 0 for false or failure.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyZoomLevelsType))]
        private static unsafe Byte BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_specifyZoomLevels(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Byte)(((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyZoomLevels ? 1 : 0);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for style, returned as a handle to the String object.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_styleType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_style(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle((String)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).style);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for subTileCacheBytes as a 64-bit integer. Values above Int32.MaxValue, such as
        /// 4294967296, reach native code without truncation.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_subTileCacheBytesType))]
        private static unsafe Int64 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_subTileCacheBytes(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int64)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for tileHeight as an Int32.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileHeightType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileHeight(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileHeight;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for tileMatrixSetID, returned as a string handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetIDType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetID(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle((String)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileMatrixSetID);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for tileMatrixSetLabelPrefix, returned as a string handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetLabelPrefixType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetLabelPrefix(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle((String)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileMatrixSetLabelPrefix);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for tileMatrixSetLabels. The property is a single String, so native code receives
        /// one handle, not a list.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetLabelsType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileMatrixSetLabels(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle((String)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileMatrixSetLabels);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for tileWidth, the Int32 counterpart of tileHeight.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileWidthType))]
        private static unsafe Int32 BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_tileWidth(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return (Int32)((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileWidth;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Getter for the Transform, reached through Component and returned as a new handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_transformType))]
        private static unsafe IntPtr BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
        {
            try
            {
                return ObjectHandleUtility.CreateHandle((Transform)((Component)(BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).transform);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
                return default;
            }
        }

        /// <summary>
        /// Setter for baseUrl. Both thiz and value are handles. Value is resolved and cast to
        /// String, so a handle to any other type throws InvalidCastException before the setter
        /// runs, leaving baseUrl unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_baseUrlType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_baseUrl(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            // Setters return nothing, so the exception slot is their only way of reporting
            // failure.
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).baseUrl = (String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for enabled, reached through Behaviour. The byte counts as true when nonzero: 0
        /// disables, while 1 or 2 both enable.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_enabledType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_enabled(IntPtr thiz, Byte value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Behaviour)(BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).enabled = (Boolean)(value != 0);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for format. The incoming handle is resolved and cast to String before the
        /// assignment.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_formatType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_format(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).format = (String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for hideFlags. The enum arrives by value and is assigned as is, with no check
        /// that the bits form a known combination.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_hideFlagsType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_hideFlags(IntPtr thiz, UnityEngine.HideFlags value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).hideFlags = (UnityEngine.HideFlags)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for layer. It resolves the value handle to a String the same way as the format
        /// setter.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_layerType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_layer(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).layer = (String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for materialKey. A failed resolve or cast stores the exception handle, and the
        /// property is not assigned.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_materialKeyType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_materialKey(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).materialKey = (String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for maximumLevel. The integer is stored directly; no comparison with minimumLevel
        /// happens in this callback.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumLevelType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumLevel(IntPtr thiz, Int32 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumLevel = (Int32)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for maximumScreenSpaceError. The float is passed through unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumScreenSpaceError(IntPtr thiz, Single value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumScreenSpaceError = (Single)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for maximumSimultaneousTileLoads, assigned straight from the Int32 argument.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumSimultaneousTileLoads(IntPtr thiz, Int32 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumSimultaneousTileLoads = (Int32)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for maximumTextureSize. The value is not range-checked before assignment.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumTextureSizeType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_maximumTextureSize(IntPtr thiz, Int32 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).maximumTextureSize = (Int32)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for minimumLevel. Like maximumLevel, it is written independently, so the pair can
        /// be set in either order.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_minimumLevelType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_minimumLevel(IntPtr thiz, Int32 value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).minimumLevel = (Int32)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for name, applied through UnityEngine.Object after resolving the value handle to
        /// a String.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_nameType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
        {
            try
            {
                ((UnityEngine.Object)(BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).name = (String)ObjectHandleUtility.GetObjectFromHandle(value);
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for projection. The enum value is assigned by value with no validation.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_projectionType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_projection(IntPtr thiz, BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlayProjection value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).projection = (BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlayProjection)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }

        /// <summary>
        /// Setter for rectangleEast. The Double is assigned directly; any relation to rectangleWest
        /// is not checked here.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ReinteropInitializer.BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleEastType))]
        private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleEast(IntPtr thiz, Double value, IntPtr* reinteropException)
        {
            try
            {
                ((BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleEast = (Double)value;
            }
            catch (Exception e)
            {
                *reinteropException = ObjectHandleUtility.CreateHandle(e);
            }
        }
    }
}
