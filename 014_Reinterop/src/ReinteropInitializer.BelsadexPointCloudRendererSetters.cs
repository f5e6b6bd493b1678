/*
 * Native-callable setters that let unmanaged code write the hideFlags, name and tileInfo of a
 * BelsadexPointCloudRenderer it refers to by object handle. Each one resolves the handle to the
 * component, assigns a single value and returns. If anything throws, it stores a handle to the
 * exception in *reinteropException instead of letting the exception unwind into native code.
 */
using System;

using AOT;

using UnityEngine;

namespace Reinterop
{
  internal partial class ReinteropInitializer
  {
    /// <summary>
    /// MonoPInvokeCallback marks this static method as callable from native code under AOT
    /// compilation. The named delegate type fixes the native signature it must match.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_hideFlagsType))]
    private static unsafe void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_hideFlags(IntPtr thiz, global::UnityEngine.HideFlags value, IntPtr* reinteropException)
    {
      try
      {
        // A handle that resolves to some other type makes this cast throw InvalidCastException.
        // That lands in the catch below and is reported like any other failure.
        global::BelsadexForUnity.BelsadexPointCloudRenderer __this = (global::BelsadexForUnity.BelsadexPointCloudRenderer) ObjectHandleUtility.GetObjectFromHandle(thiz);
        ((global::UnityEngine.Object) __this).hideFlags = value;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// The value argument is not a character pointer but a handle to a managed string. The resolved
    /// object is cast to string before it is assigned to UnityEngine.Object.name.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_nameType))]
    private static unsafe void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPointCloudRenderer __this = (global::BelsadexForUnity.BelsadexPointCloudRenderer) ObjectHandleUtility.GetObjectFromHandle(thiz);
        ((global::UnityEngine.Object) __this).name = (string) ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Copies the tile info struct by value out of native memory; value must point to a valid
    /// Belsadex3DTileInfo for the length of the call.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_tileInfoType))]
    private static unsafe void BelsadexForUnity_BelsadexPointCloudRenderer_Property_set_tileInfo(IntPtr thiz, global::BelsadexForUnity.Belsadex3DTileInfo* value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPointCloudRenderer __this = (global::BelsadexForUnity.BelsadexPointCloudRenderer) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.tileInfo = *value;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }
  }
}
