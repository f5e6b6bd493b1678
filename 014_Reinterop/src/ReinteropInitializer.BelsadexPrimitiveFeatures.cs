/*
 * Native-callable wrappers for the BelsadexPrimitiveFeatures component. They cover a
 * same-GameObject component lookup, the instance ID, Unity's equality operators, starting a
 * coroutine, and getters for enabled, featureIdSets and gameObject. Each wrapper resolves its
 * handle, casts it, and touches one member. On an exception it writes a handle to that exception
 * into *reinteropException and returns 0 or IntPtr.Zero, so native callers must check that slot
 * before trusting a result.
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
    /// Looks up BelsadexPrimitiveFeatures on this component's own GameObject, which may return this
    /// same component. A fresh handle is returned.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAwType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_CallGetComponent_rQkkHgP4S0DBS3JoaG7KAw(IntPtr thiz, IntPtr* reinteropException)
    {
      // The handle lookup sits inside the try, so a handle that resolves to another type is
      // reported through reinteropException like any other failure.
      try
      {
        global::BelsadexForUnity.BelsadexPrimitiveFeatures __this = (global::BelsadexForUnity.BelsadexPrimitiveFeatures) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component) __this).GetComponent<global::BelsadexForUnity.BelsadexPrimitiveFeatures>());
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        // IntPtr.Zero here is only meaningful together with the exception slot that was just
        // written.
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Forwards to UnityEngine.Object.GetInstanceID. On error it returns 0, so callers must check
    /// the exception slot to tell failure apart from a real result.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfgType))]
    private static unsafe Int32 BelsadexForUnity_BelsadexPrimitiveFeatures_CallGetInstanceID_1B2M2Y8AsgTpgAmY7PhCfg(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPrimitiveFeatures __this = (global::BelsadexForUnity.BelsadexPrimitiveFeatures) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ((global::UnityEngine.Object) __this).GetInstanceID();
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Casting both resolved handles to UnityEngine.Object makes Unity's overloaded == apply, under
    /// which destroyed objects compare equal to null. The result is 1 for equal and 0 otherwise.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Callop_Equality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte BelsadexForUnity_BelsadexPrimitiveFeatures_Callop_Equality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
    {
      try
      {
        return (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(x) == (UnityEngine.Object)ObjectHandleUtility.GetObjectFromHandle(y) ? (byte)1 : (byte)0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Uses Unity's != operator. Errors also return 0, so a 0 means "equal" only when no exception
    /// was written.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2WgType))]
    private static unsafe byte BelsadexForUnity_BelsadexPrimitiveFeatures_Callop_Inequality_5bi2N6jTkaYVhpHPRxL2Wg(IntPtr x, IntPtr y, IntPtr* reinteropException)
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
    /// The coroutine is owned by this component and stops when its GameObject is deactivated or
    /// destroyed. The returned Coroutine is wrapped in a new handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTwType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_CallStartCoroutine_ZFMblNea9_yxHzcTccrQTw(IntPtr thiz, IntPtr routine, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPrimitiveFeatures __this = (global::BelsadexForUnity.BelsadexPrimitiveFeatures) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.MonoBehaviour) __this).StartCoroutine((global::System.Collections.IEnumerator) ObjectHandleUtility.GetObjectFromHandle(routine)));
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Reads the component's own Behaviour.enabled flag, not whether its GameObject is active, and
    /// encodes it as 1 or 0.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_enabledType))]
    private static unsafe byte BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_enabled(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPrimitiveFeatures __this = (global::BelsadexForUnity.BelsadexPrimitiveFeatures) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ((global::UnityEngine.Behaviour) __this).enabled ? (byte) 1 : (byte) 0;
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return 0;
      }
    }

    /// <summary>
    /// Returns a handle to whatever featureIdSets holds. Native code inspects the contents through
    /// that handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_featureIdSetsType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_featureIdSets(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPrimitiveFeatures __this = (global::BelsadexForUnity.BelsadexPrimitiveFeatures) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(__this.featureIdSets);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Returns a handle to the GameObject this component is attached to. CreateHandle is called
    /// again on every invocation.
    /// </summary>
    [MonoPInvokeCallback(typeof(BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_gameObjectType))]
    private static unsafe IntPtr BelsadexForUnity_BelsadexPrimitiveFeatures_Property_get_gameObject(IntPtr thiz, IntPtr* reinteropException)
    {
      try
      {
        global::BelsadexForUnity.BelsadexPrimitiveFeatures __this = (global::BelsadexForUnity.BelsadexPrimitiveFeatures) ObjectHandleUtility.GetObjectFromHandle(thiz);
        return ObjectHandleUtility.CreateHandle(((global::UnityEngine.Component) __this).gameObject);
      }
      catch (Exception __exception)
      {
        *reinteropException = ObjectHandleUtility.CreateHandle(__exception);
        return IntPtr.Zero;
      }
    }
  }
}
