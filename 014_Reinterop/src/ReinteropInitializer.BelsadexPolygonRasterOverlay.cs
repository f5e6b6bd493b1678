/*
 * Exposes the members of the BelsadexPolygonRasterOverlay component, and the Unity Object,
 * Component, Behaviour and MonoBehaviour members it inherits, as static callbacks that native code
 * can invoke. Every callback receives the component as an object handle, resolves and casts it,
 * then reads, writes or calls one member. Managed objects cross the boundary as handles from
 * ObjectHandleUtility.CreateHandle, bools cross as bytes, and numbers and enums cross by value.
 * Except for the NativeImplementation getter, each callback catches exceptions and stores a handle
 * to the exception in *reinteropException, then returns zero, IntPtr.Zero or nothing. Native
 * callers must therefore check that slot before trusting a result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using AOT;

using UnityEngine;

namespace Reinterop
{
  internal partial class ReinteropInitializer
  {
    /// <summary>
    /// Calls AddToTileset with no arguments and no result. The only failure signal native code gets
    /// back is the exception handle written in the catch.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_CallAddToTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
    {
      // The handle lookup sits inside the try. A stale or mistyped handle is therefore reported
      // the same way as a failure inside the member itself.
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.AddToTileset();
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Returns a new handle to the BelsadexPrimitiveFeatures component on the same GameObject as this
    /// overlay. A missing component is still wrapped in a handle rather than turned into
    /// IntPtr.Zero here.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        // Unity's GetComponent searches only the GameObject this overlay is attached to, not its
        // children or parents.
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component) __this).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        // On failure native code receives IntPtr.Zero. It has to consult reinteropException to
        // tell this apart from a normal lookup result.
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Forwards to UnityEngine.Object.GetInstanceID through the base-class cast and returns the
    /// Int32 by value.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe Int32 BelsadexForUnity_BelsadexPolygonRasterOverlay_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ((global::UnityEngine.Object) __this).GetInstanceID();
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        // Zero doubles as the error return, so only the exception slot shows whether the call
        // failed.
        return 0;
      }
    }

    /// <summary>
    /// Both handles are resolved and cast to UnityEngine.Object so that Unity's overloaded == runs
    /// instead of a plain reference comparison. Under that operator a destroyed object compares
    /// equal to null. The result is 1 for equal and 0 otherwise.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
    {
      try
      {
        // If either handle resolves to something that is not a UnityEngine.Object, the cast
        // throws. The method then returns 0 with an exception set.
        return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Mirrors the equality callback using Unity's != operator. Errors also return 0, so a 0 here
    /// means "equal" only when no exception was written.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
    {
      try
      {
        return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) != (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// The counterpart of the AddToTileset callback, forwarding to RemoveFromTileset with the same
    /// error reporting.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_CallRemoveFromTileset_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.RemoveFromTileset();
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Starts the IEnumerator behind the routine handle as a coroutine owned by this component and
    /// returns a new handle to the Coroutine that Unity gives back. Unity stops such coroutines
    /// when the owning GameObject is deactivated or destroyed. They therefore last only while this
    /// component's GameObject is active.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.MonoBehaviour) __this).StartCoroutine((global::System.Collections.IEnumerator) ObjectHandleUtility.GetObjectFromHandle(routine)));
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Reads Behaviour.enabled, which is the component's own flag; it does not say whether its
    /// GameObject is active. True is encoded as 1 and false as 0.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_enabledType))]
    private static unsafe byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ((global::UnityEngine.Behaviour) __this).enabled ? (byte) 1 : (byte) 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Returned as a byte so that the native side sees exactly 1 for true or 0 for false.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_excludeSelectedTilesType))]
    private static unsafe byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_excludeSelectedTiles(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return __this.excludeSelectedTiles ? (byte) 1 : (byte) 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// CreateHandle is called on every invocation, so each repeated call for the same GameObject
    /// makes a separate handle request.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_gameObjectType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component) __this).gameObject);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// HideFlags crosses the boundary as the enum's underlying value, with no conversion.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_hideFlagsType))]
    private static unsafe global::UnityEngine.HideFlags BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_hideFlags(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ((global::UnityEngine.Object) __this).hideFlags;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        // (HideFlags)0 is HideFlags.None, so an error reads as "no flags set" unless the exception
        // slot is checked.
        return (global::UnityEngine.HideFlags) 0;
      }
    }

    /// <summary>
    /// Boolean getter that uses the same 1-or-0 encoding as the other boolean getters.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_invertSelectionType))]
    private static unsafe byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_invertSelection(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return __this.invertSelection ? (byte) 1 : (byte) 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// The string is handed back as a handle. Native code resolves that handle to read the text.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_materialKeyType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_materialKey(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(__this.materialKey);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// The float is returned by value. On error the value is 0.0f, which is indistinguishable from
    /// a real setting of zero.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumScreenSpaceErrorType))]
    private static unsafe float BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumScreenSpaceError(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return __this.maximumScreenSpaceError;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0.0f;
      }
    }

    /// <summary>
    /// Returned as Int32 by value, with 0 on error.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumSimultaneousTileLoadsType))]
    private static unsafe Int32 BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumSimultaneousTileLoads(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return __this.maximumSimultaneousTileLoads;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Returned as Int32 by value, with 0 on error.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumTextureSizeType))]
    private static unsafe Int32 BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_maximumTextureSize(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return __this.maximumTextureSize;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Returns a handle to the string held in UnityEngine.Object.name.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_nameType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_name(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Object) __this).name);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Unlike the other callbacks, this one takes no exception slot and has no try/catch. It is
    /// also not marked unsafe, because it dereferences no pointers. It returns the raw pointer that
    /// DangerousGetHandle gives for NativeImplementation.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_NativeImplementationType))]
    private static IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_NativeImplementation(IntPtr thiz)
    {
      global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
      // __this is typed as a MonoBehaviour subclass, so this comparison uses Unity's overloaded
      // ==. A destroyed component therefore returns IntPtr.Zero here, just like a null one,
      // without reaching NativeImplementation.
      if (__this == null)
      {
        return IntPtr.Zero;
      }

      return __this.NativeImplementation.DangerousGetHandle();
    }

    /// <summary>
    /// Returns a handle to the List&lt;BelsadexCartographicPolygon&gt; held by polygons. Native
    /// code reaches the individual polygons through that handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_polygonsType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_polygons(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(__this.polygons);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Boolean getter that uses the same 1-or-0 encoding as the other boolean getters.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_showCreditsOnScreenType))]
    private static unsafe byte BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_showCreditsOnScreen(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return __this.showCreditsOnScreen ? (byte) 1 : (byte) 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Int64 carries cache sizes above Int32.MaxValue without truncation. For example, 4294967296
    /// (4 GiB) comes back intact.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_subTileCacheBytesType))]
    private static unsafe Int64 BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_subTileCacheBytes(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return __this.subTileCacheBytes;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Returns a handle to the Transform of the GameObject this component is attached to.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_transformType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_get_transform(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component) __this).transform);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Any nonzero byte counts as true, so 1 and 255 both enable the component and only 0 disables
    /// it. Setting Behaviour.enabled makes Unity call OnEnable or OnDisable when the state actually
    /// changes.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_enabledType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_enabled(IntPtr thiz, byte value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        ((global::UnityEngine.Behaviour) __this).enabled = value != 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Uses the same nonzero-means-true rule as the enabled setter.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_excludeSelectedTilesType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_excludeSelectedTiles(IntPtr thiz, byte value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.excludeSelectedTiles = value != 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// The enum value is assigned unchecked, so combined flag bits sent from native code arrive
    /// exactly as given.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_hideFlagsType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_hideFlags(IntPtr thiz, global::UnityEngine.HideFlags value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        ((global::UnityEngine.Object) __this).hideFlags = value;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Uses the same nonzero-means-true rule as the enabled setter.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_invertSelectionType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_invertSelection(IntPtr thiz, byte value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.invertSelection = value != 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// The value must be a handle to a managed string. A handle to any other object fails the cast
    /// before the assignment, so materialKey keeps its previous value and an exception is reported.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_materialKeyType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_materialKey(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.materialKey = (string) ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// This wrapper does no range checking. A value such as -1.0f is passed on to the component
    /// unchanged.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumScreenSpaceErrorType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumScreenSpaceError(IntPtr thiz, float value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.maximumScreenSpaceError = value;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Passed through unchanged; this wrapper adds no bounds check.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumSimultaneousTileLoadsType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumSimultaneousTileLoads(IntPtr thiz, Int32 value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.maximumSimultaneousTileLoads = value;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Passed through unchanged; this wrapper adds no bounds check.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumTextureSizeType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_maximumTextureSize(IntPtr thiz, Int32 value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.maximumTextureSize = value;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Resolves value as a string handle, as the materialKey setter does, and assigns it to
    /// UnityEngine.Object.name.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_nameType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_name(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        ((global::UnityEngine.Object) __this).name = (string) ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// The resolved object must be a List&lt;BelsadexCartographicPolygon&gt;. A list of any other
    /// element type, such as List&lt;object&gt;, fails the cast, and polygons keeps its previous
    /// value. If the handle resolves to null, the cast succeeds and polygons becomes null.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_polygonsType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_polygons(IntPtr thiz, IntPtr value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.polygons = (global::System.Collections.Generic.List<global::BelsadexForUnity.BelsadexCartographicPolygon>) ObjectHandleUtility.GetObjectFromHandle(value);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_showCreditsOnScreenType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_showCreditsOnScreen(IntPtr thiz, byte value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.showCreditsOnScreen = value != 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }

    /// <summary>
    /// Int64 lets native code set byte budgets beyond 2^31 - 1. The value is passed through as-is.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_subTileCacheBytesType))]
    private static unsafe void BelsadexForUnity_BelsadexPolygonRasterOverlay_Property_set_subTileCacheBytes(IntPtr thiz, Int64 value, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPolygonRasterOverlay __this = (global::BelsadexForUnity.BelsadexPolygonRasterOverlay) ObjectHandleUtility.GetObjectFromHandle(thiz);
        __this.subTileCacheBytes = value;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
      }
    }
  }
}
