/*
 * Exposes managed operations to native code as static callbacks: setters for a web map tile
 * service raster overlay, get and set for header entry Name and Value, constructors for coroutine,
 * download handler, glTF test model and exception objects, handle bookkeeping, and invoke,
 * compare, combine and remove on Action delegates. Reference-type objects cross the boundary as
 * IntPtr handles that ObjectHandleUtility.GetObjectFromHandle resolves and CreateHandle produces.
 * Callbacks with an IntPtr* reinteropException parameter catch every exception, store a handle to
 * it through that pointer and return zero. The native caller must therefore check that slot rather
 * than the return value. Booleans travel as Byte, 1 or 0.
 */
using System;
using System.Runtime.InteropServices;
using AOT;

namespace Reinterop
{
  internal partial class ReinteropInitializer
  {
    /// <summary>
    /// MonoPInvokeCallback ties this static method to its delegate type so an ahead-of-time Unity
    /// build keeps it callable from native code through a function pointer. The thiz handle is
    /// resolved and cast to the overlay type. The double arrives by value and is assigned
    /// unchanged, with no range check in this method.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleNorthType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleNorth(IntPtr thiz, double value, IntPtr* reinteropException)
    {
      // Exceptions must not unwind into native frames, so the whole body is wrapped. An unknown
      // handle, a failed cast or a throwing setter all land in the catch. The slot is written only
      // on failure; on success it keeps whatever the caller put there.
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleNorth = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Same shape as the north setter. South is not compared with north here, so a south edge
    /// greater than the north edge is passed through as given.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleSouthType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleSouth(IntPtr thiz, double value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleSouth = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// West edge setter with the same resolve, cast and assign steps and the same exception
    /// reporting.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleWestType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rectangleWest(IntPtr thiz, double value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rectangleWest = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// The int is assigned as given; zero or negative tile counts are not rejected by this
    /// callback.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rootTilesXType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rootTilesX(IntPtr thiz, int value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesX = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Counterpart of rootTilesX for the vertical axis, with identical handling.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rootTilesYType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_rootTilesY(IntPtr thiz, int value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).rootTilesY = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// The flag arrives as Byte rather than bool, because bool has no single fixed native size
    /// under marshalling. Testing value != 0 makes any nonzero byte true: 1 or 2 gives true, and
    /// only 0 gives false.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_showCreditsOnScreenType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_showCreditsOnScreen(IntPtr thiz, Byte value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).showCreditsOnScreen = value != 0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Same Byte-to-bool conversion as showCreditsOnScreen, applied to the label-specification
    /// flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyTileMatrixSetLabelsType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyTileMatrixSetLabels(IntPtr thiz, Byte value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyTileMatrixSetLabels = value != 0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Same Byte-to-bool conversion, applied to the tiling-scheme flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyTilingSchemeType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyTilingScheme(IntPtr thiz, Byte value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyTilingScheme = value != 0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Same Byte-to-bool conversion, applied to the zoom-level flag.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyZoomLevelsType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_specifyZoomLevels(IntPtr thiz, Byte value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).specifyZoomLevels = value != 0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// The string does not arrive as marshalled characters. It arrives as a handle to a managed
    /// string already held in the handle table.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_styleType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_style(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      // The cast to string throws InvalidCastException when the handle refers to another type, and
      // that exception is reported through the slot. If the resolved object is null, the cast
      // succeeds and null is assigned.
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).style = (string)ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Int64 lets cache sizes exceed the int range. For example, 3 GiB is 3221225472, which is
    /// above int.MaxValue (2147483647) but fits here unchanged.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_subTileCacheBytesType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_subTileCacheBytes(IntPtr thiz, Int64 value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).subTileCacheBytes = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Tile height as a plain int, assigned without validation.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileHeightType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileHeight(IntPtr thiz, int value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileHeight = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Same handle-to-string path as style, for the tile matrix set identifier.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetIDType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetID(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileMatrixSetID = (string)ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Same handle-to-string path, for the label prefix.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetLabelPrefixType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetLabelPrefix(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileMatrixSetLabelPrefix = (string)ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// The resolved object must be a List&lt;string&gt; or a subclass of it. An array or another
    /// IList&lt;string&gt; fails the cast and is reported through the slot.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetLabelsType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileMatrixSetLabels(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileMatrixSetLabels = (global::System.Collections.Generic.List<string>)ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Tile width as a plain int, mirroring tileHeight.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileWidthType))]
    private static unsafe void BelsadexForUnity_BelsadexWebMapTileServiceRasterOverlay_Property_set_tileWidth(IntPtr thiz, int value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexWebMapTileServiceRasterOverlay)ObjectHandleUtility.GetObjectFromHandle(thiz)).tileWidth = value;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Reads Name from a HeaderEntry nested in the URL template overlay type.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_HeaderEntry_Field_get_NameType))]
    private static unsafe IntPtr BelsadexForUnity_HeaderEntry_Field_get_Name(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        // Each successful call wraps the string in a new handle, so two calls yield two distinct
        // handles. FreeHandle further down is the callback that releases one.
        return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay.HeaderEntry)ObjectHandleUtility.GetObjectFromHandle(thiz)).Name);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      // Reached only after the catch has filled the slot. Zero is the failure return, and only the
      // slot tells it apart from a normal result.
      return IntPtr.Zero;
    }

    /// <summary>
    /// Value getter, built the same way as the Name getter, including the fresh handle per call.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_HeaderEntry_Field_get_ValueType))]
    private static unsafe IntPtr BelsadexForUnity_HeaderEntry_Field_get_Value(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay.HeaderEntry)ObjectHandleUtility.GetObjectFromHandle(thiz)).Value);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    /// <summary>
    /// Stores a string resolved from a handle into Name; a non-string object fails the cast inside
    /// the try.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_HeaderEntry_Field_set_NameType))]
    private static unsafe void BelsadexForUnity_HeaderEntry_Field_set_Name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay.HeaderEntry)ObjectHandleUtility.GetObjectFromHandle(thiz)).Name = (string)ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Same as the Name setter, targeting Value.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_HeaderEntry_Field_set_ValueType))]
    private static unsafe void BelsadexForUnity_HeaderEntry_Field_set_Value(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        ((global::BelsadexForUnity.BelsadexUrlTemplateRasterOverlay.HeaderEntry)ObjectHandleUtility.GetObjectFromHandle(thiz)).Value = (string)ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// RuntimePlatform is an enum, so it is passed by value with no handle involved.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_Helpers_CallToString__8pn__Nas4aiRxhf1NkpeKgType))]
    private static unsafe IntPtr BelsadexForUnity_Helpers_CallToString__8pn__Nas4aiRxhf1NkpeKg(global::UnityEngine.RuntimePlatform value, IntPtr* reinteropException)
    {
      try
      {
        // Helpers.ToString is generic, but a native callback needs one concrete signature, so it
        // is closed over RuntimePlatform here. The resulting string goes back as a new handle.
        return ObjectHandleUtility.CreateHandle(global::BelsadexForUnity.Helpers.ToString<global::UnityEngine.RuntimePlatform>(value));
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    /// <summary>
    /// Calls GetEnumerator on the coroutine and returns the enumerator as a new handle, which
    /// native code can then drive through other callbacks.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_NativeCoroutine_CallGetEnumerator_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe IntPtr BelsadexForUnity_NativeCoroutine_CallGetEnumerator_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        return ObjectHandleUtility.CreateHandle(((global::BelsadexForUnity.NativeCoroutine)ObjectHandleUtility.GetObjectFromHandle(thiz)).GetEnumerator());
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_NativeCoroutine_Construct_cIsazMJakk__Bsh3eD72HgQType))]
    private static unsafe IntPtr BelsadexForUnity_NativeCoroutine_Construct_cIsazMJakk__Bsh3eD72HgQ(IntPtr callback, IntPtr* reinteropException)
    {
      try
      {
        // The callback handle must resolve to a Func<object, object>. Any other delegate type
        // fails the cast, and no coroutine is created.
        return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.NativeCoroutine((global::System.Func<object, object>)ObjectHandleUtility.GetObjectFromHandle(callback)));
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    /// <summary>
    /// Disposes a download handler reached through its handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_NativeDownloadHandler_CallDispose_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe void BelsadexForUnity_NativeDownloadHandler_CallDispose_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
    {
      // The upcast to DownloadHandler selects DownloadHandler's Dispose, rather than any member of
      // that name that NativeDownloadHandler itself might declare.
      try
      {
        ((global::UnityEngine.Networking.DownloadHandler)(global::BelsadexForUnity.NativeDownloadHandler)ObjectHandleUtility.GetObjectFromHandle(thiz)).Dispose();
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    /// <summary>
    /// Parameterless constructor. The new handler is registered in the handle table, and its handle
    /// is the result.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_NativeDownloadHandler_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe IntPtr BelsadexForUnity_NativeDownloadHandler_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
    {
      try
      {
        return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.NativeDownloadHandler());
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    /// <summary>
    /// Unlike most callbacks here, this one takes no exception slot and has no try block.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_NativeDownloadHandler_Property_get_NativeImplementationType))]
    private static IntPtr BelsadexForUnity_NativeDownloadHandler_Property_get_NativeImplementation(IntPtr thiz)
    {
      global::BelsadexForUnity.NativeDownloadHandler result = (global::BelsadexForUnity.NativeDownloadHandler)ObjectHandleUtility.GetObjectFromHandle(thiz);
      // Casting to object makes this a pure reference null check that ignores any == overload. A
      // null object returns IntPtr.Zero.
      if ((object)result == null)
      {
        return IntPtr.Zero;
      }

      // Returns the raw native pointer inside the SafeHandle, not a new object handle.
      // DangerousGetHandle adds no reference, so the pointer stays usable only while that
      // SafeHandle is open.
      return ((SafeHandle)result.NativeImplementation).DangerousGetHandle();
    }

    /// <summary>
    /// Constructs a TestGltfModel and returns a handle to it, with the usual exception reporting.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_TestGltfModel_Construct_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe IntPtr BelsadexForUnity_TestGltfModel_Construct_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
    {
      try
      {
        return ObjectHandleUtility.CreateHandle(new global::BelsadexForUnity.TestGltfModel());
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_TestGltfModel_Property_get_NativeImplementationType))]
    private static IntPtr BelsadexForUnity_TestGltfModel_Property_get_NativeImplementation(IntPtr thiz)
    {
      global::BelsadexForUnity.TestGltfModel result = (global::BelsadexForUnity.TestGltfModel)ObjectHandleUtility.GetObjectFromHandle(thiz);
      // Uses == as declared for TestGltfModel, so any equality operator overload on that type
      // takes part in the null test.
      if (result == null)
      {
        return IntPtr.Zero;
      }

      // Same raw-pointer extraction as the download handler getter, with the same lifetime rule.
      return ((SafeHandle)result.NativeImplementation).DangerousGetHandle();
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_TestReinterop_CallThrowAnException_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe void BelsadexForUnity_TestReinterop_CallThrowAnException_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
    {
      try
      {
        // Whatever ThrowAnException raises comes back to native code as a handle in the slot,
        // which gives that side a way to exercise the failure path.
        global::BelsadexForUnity.TestReinterop.ThrowAnException();
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    [MonoPInvokeCallback(typeof(Reinterop_ObjectHandleUtility_CallCopyHandle_Lk0gUmdC13dRVZ_MAT71egType))]
    private static unsafe IntPtr Reinterop_ObjectHandleUtility_CallCopyHandle_Lk0gUmdC13dRVZ_MAT71eg(IntPtr handle, IntPtr* reinteropException)
    {
      try
      {
        // CopyHandle already yields a handle, so its result is returned directly without passing
        // through CreateHandle.
        return ObjectHandleUtility.CopyHandle(handle);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    [MonoPInvokeCallback(typeof(Reinterop_ObjectHandleUtility_CallCreateHandle_vjOnn8y5DjvqKs3467vAJQType))]
    private static unsafe IntPtr Reinterop_ObjectHandleUtility_CallCreateHandle_vjOnn8y5DjvqKs3467vAJQ(IntPtr o, IntPtr* reinteropException)
    {
      try
      {
        // Resolves o to its object and creates a second, independent handle to that same object.
        // The original handle is left as it was.
        return ObjectHandleUtility.CreateHandle(ObjectHandleUtility.GetObjectFromHandle(o));
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    [MonoPInvokeCallback(typeof(Reinterop_ObjectHandleUtility_CallFreeHandle_Lk0gUmdC13dRVZ_MAT71egType))]
    private static unsafe void Reinterop_ObjectHandleUtility_CallFreeHandle_Lk0gUmdC13dRVZ_MAT71eg(IntPtr handle, IntPtr* reinteropException)
    {
      try
      {
        // Releases one handle. An exception raised while freeing is reported through the slot like
        // any other.
        ObjectHandleUtility.FreeHandle(handle);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    [MonoPInvokeCallback(typeof(Reinterop_ObjectHandleUtility_CallIsAppDomainFinalizingForUnload_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe Byte Reinterop_ObjectHandleUtility_CallIsAppDomainFinalizingForUnload_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr* reinteropException)
    {
      try
      {
        // The bool is narrowed to Byte 1 or 0, matching how every other boolean crosses this
        // boundary.
        return ObjectHandleUtility.IsAppDomainFinalizingForUnload() ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      // After an exception the result is 0, the same as false, so the slot must be checked first.
      return 0;
    }

    [MonoPInvokeCallback(typeof(Reinterop_ReinteropException_Construct_XwA9a8yCTL1RNh1m2OT3bAType))]
    private static unsafe IntPtr Reinterop_ReinteropException_Construct_XwA9a8yCTL1RNh1m2OT3bA(IntPtr message, IntPtr* reinteropException)
    {
      try
      {
        // The message handle is resolved to a string, and the new ReinteropException is returned
        // as a handle. A null resolved message is passed into the constructor as null.
        return ObjectHandleUtility.CreateHandle(new global::Reinterop.ReinteropException((string)ObjectHandleUtility.GetObjectFromHandle(message)));
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    [MonoPInvokeCallback(typeof(Reinterop_ReinteropException_Property_get_MessageType))]
    private static unsafe IntPtr Reinterop_ReinteropException_Property_get_Message(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        // Reads Message from the exception object and wraps the string in a new handle.
        return ObjectHandleUtility.CreateHandle(((global::Reinterop.ReinteropException)ObjectHandleUtility.GetObjectFromHandle(thiz)).Message);
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return IntPtr.Zero;
    }

    /// <summary>
    /// Invokes a parameterless Action. If the handle resolves to null, the call throws
    /// NullReferenceException, which is caught and reported.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_Action_CallInvoke_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe void System_Action_CallInvoke_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        ((global::System.Action)ObjectHandleUtility.GetObjectFromHandle(thiz)).Invoke();
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    [MonoPInvokeCallback(typeof(System_Action_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType))]
    private static unsafe Byte System_Action_Callop_Equality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
    {
      try
      {
        // Casting both sides to object turns == into a reference comparison, giving 1 only when
        // both handles resolve to one delegate instance. Two separate Action objects made from the
        // same method group and target give 0 here.
        return ((object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) == (object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return 0;
    }

    [MonoPInvokeCallback(typeof(System_Action_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType))]
    private static unsafe Byte System_Action_Callop_Equality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
    {
      try
      {
        // Delegate's own == compares by value: same method and target, and for multicast delegates
        // equal invocation lists. The two separate Action objects from the reference-equality
        // example therefore give 1 here.
        return ((global::System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) == (global::System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return 0;
    }

    [MonoPInvokeCallback(typeof(System_Action_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType))]
    private static unsafe Byte System_Action_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
    {
      try
      {
        // Reference inequality, always the negation of the reference equality callback for the
        // same pair.
        return ((object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) != (object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return 0;
    }

    [MonoPInvokeCallback(typeof(System_Action_Callop_Inequality_a0RmOPC1vpOfulhhfnafBAType))]
    private static unsafe Byte System_Action_Callop_Inequality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
    {
      try
      {
        // Value inequality through Delegate's != operator, the negation of the value equality
        // callback above.
        return ((global::System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) != (global::System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return 0;
    }

    /// <summary>
    /// This method takes no exception slot and has no try block.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_Action_CombineDelegatesType))]
    private static IntPtr System_Action_CombineDelegates(IntPtr thiz, IntPtr rhs)
    {
      global::System.Action @this = (global::System.Action)ObjectHandleUtility.GetObjectFromHandle(thiz);
      global::System.Action rhs2 = (global::System.Action)ObjectHandleUtility.GetObjectFromHandle(rhs);
      // Delegate.Combine builds a new delegate and leaves both inputs unchanged. If either input
      // is null, the other is returned. The result is cast through object back to Action and given
      // a new handle.
      return ObjectHandleUtility.CreateHandle((global::System.Action)(object)global::System.Delegate.Combine(@this, rhs2));
    }

    [MonoPInvokeCallback(typeof(System_Action_CreateDelegateType))]
    private static IntPtr System_Action_CreateDelegate(IntPtr callbackFunction)
    {
      // ActionNativeFunction wraps the native function pointer. Binding its Invoke method as the
      // Action makes that wrapper the delegate's Target, which is how DisposeDelegate finds it
      // again.
      return ObjectHandleUtility.CreateHandle((global::System.Action)(new ActionNativeFunction(callbackFunction).Invoke));
    }

    /// <summary>
    /// Only a Target that is an ActionNativeFunction is disposed. A delegate built in managed code
    /// is skipped by the as-cast and ?.. For a combined delegate, Target reports only the last
    /// entry's target, so only that one can be disposed here.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_Action_DisposeDelegateType))]
    private static void System_Action_DisposeDelegate(IntPtr thiz)
    {
      (((global::System.Action)ObjectHandleUtility.GetObjectFromHandle(thiz)).Target as ActionNativeFunction)?.Dispose();
    }

    [MonoPInvokeCallback(typeof(System_Action_RemoveDelegateType))]
    private static IntPtr System_Action_RemoveDelegate(IntPtr thiz, IntPtr rhs)
    {
      global::System.Action @this = (global::System.Action)ObjectHandleUtility.GetObjectFromHandle(thiz);
      global::System.Action rhs2 = (global::System.Action)ObjectHandleUtility.GetObjectFromHandle(rhs);
      // Delegate.Remove drops the last occurrence of rhs's invocation list from @this. If rhs is
      // not found, @this comes back unchanged; if nothing remains, the result is null, and that
      // null is what reaches CreateHandle.
      return ObjectHandleUtility.CreateHandle((global::System.Action)(object)global::System.Delegate.Remove(@this, rhs2));
    }

    /// <summary>
    /// Invokes an Action&lt;AsyncOperation&gt;.
    /// </summary>
    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_CallInvoke_GZtSECpzDV__dvLP8ujKEdAType))]
    private static unsafe void System_ActionA2lFbwI_1jdffaYu1u_OZg_CallInvoke_GZtSECpzDV__dvLP8ujKEdA(IntPtr thiz, IntPtr obj, IntPtr* reinteropException)
    {
      // The argument handle is resolved and cast to UnityEngine.AsyncOperation. A cast failure or
      // an exception from the delegate is caught and reported.
      try
      {
        ((global::System.Action<global::UnityEngine.AsyncOperation>)ObjectHandleUtility.GetObjectFromHandle(thiz)).Invoke((global::UnityEngine.AsyncOperation)ObjectHandleUtility.GetObjectFromHandle(obj));
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }
    }

    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Equality__iYzpyUo7S__gDd8L5jFzrgType))]
    private static unsafe Byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Equality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
    {
      try
      {
        // Reference equality for Action<AsyncOperation>, with the same semantics as the
        // parameterless Action version.
        return ((object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) == (object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return 0;
    }

    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Equality_a0RmOPC1vpOfulhhfnafBAType))]
    private static unsafe Byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Equality_a0RmOPC1vpOfulhhfnafBA(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
    {
      try
      {
        // Value equality for Action<AsyncOperation> through Delegate's == operator.
        return ((global::System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d1) == (global::System.Delegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return 0;
    }

    [MonoPInvokeCallback(typeof(System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrgType))]
    private static unsafe Byte System_ActionA2lFbwI_1jdffaYu1u_OZg_Callop_Inequality__iYzpyUo7S__gDd8L5jFzrg(IntPtr d1, IntPtr d2, IntPtr* reinteropException)
    {
      try
      {
        // Reference inequality for Action<AsyncOperation>, the negation of the reference equality
        // callback for that type.
        return ((object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d1) != (object)(global::System.MulticastDelegate)ObjectHandleUtility.GetObjectFromHandle(d2)) ? (Byte)1 : (Byte)0;
      }
      catch (System.Exception ex)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(ex);
      }

      return 0;
    }
  }
}
